/*
 * Describes one immutable column of an entity, holding its name and Primitive type, and is built
 * only through Create.
 */
namespace Drasanex.Data {
    /// <summary>
    /// A field of an entity: a column of its table.
    /// </summary>
    public sealed class EntityField {
        private readonly string name;
        private readonly Primitive type;

        private EntityField(string name, Primitive type) {
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// Rejects an empty name and a null type before the private constructor runs, so every
        /// field has both.
        /// </summary>
        public static EntityField Create(string name, Primitive type) {
            ArgumentValidation.CheckEmpty("name", name);
            ArgumentValidation.CheckNull("type", type);
            return new EntityField(name, type);
        }

        public string Name {
            get {
                return this.name;
            }
        }

        public Primitive Type {
            get {
                return this.type;
            }
        }
    }
}
