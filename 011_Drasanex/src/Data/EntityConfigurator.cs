/*
 * Indexes a persistence's entities by name for lookup by the Dao and its criteria.
 */
using System.Collections.Generic;

namespace Drasanex.Data {
    /// <summary>
    /// The entities of a persistence, found by name.
    /// </summary>
    public sealed class EntityConfigurator {
        private readonly Dictionary<string, Entity> entities = new Dictionary<string, Entity>();

        internal EntityConfigurator(IEnumerable<Entity> entities) {
            foreach (Entity entity in entities) {
                // Names must be distinct: Dictionary.Add throws ArgumentException on a duplicate.
                this.entities.Add(entity.Name, entity);
            }
        }

        public Entity Get(string name) {
            Entity entity;
            // Lookup is case-sensitive, and an unknown name throws CodeException rather than
            // returning null.
            if (!this.entities.TryGetValue(name, out entity)) {
                throw new CodeException("Unknown entity: " + name + ".");
            }
            return entity;
        }
    }
}
