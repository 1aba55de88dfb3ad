using System.Collections.ObjectModel;
using System.Linq;

namespace Drasanex.Data {
    /// <summary>
    /// The description of a kind of record: a table and its fields.
    /// </summary>
    public sealed class Entity {
        private readonly EntityFieldCollection fields = new EntityFieldCollection();

        /// <summary>
        /// The name of the entity and of its table.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The number of the entity within its persistence.
        /// </summary>
        public int Sn { get; set; }

        /// <summary>
        /// Whether records of the entity may be written.
        /// </summary>
        public bool Writable { get; set; }

        /// <summary>
        /// The name of the key field; null when the entity has none.
        /// </summary>
        public string IdFieldName { get; set; }

        public EntityField IdField { get; set; }

        public EntityFieldCollection Fields {
            get {
                return this.fields;
            }
        }

        /// <summary>
        /// Returns the columns of a <see cref="SimpleTable"/> of this entity's records.
        /// </summary>
        public SimpleTableDefine ToSimpleTableDefine() {
            return new SimpleTableDefine(this.fields.Select(field => field.Name));
        }
    }

    /// <summary>
    /// The fields of an entity, in order, found by name.
    /// </summary>
    public sealed class EntityFieldCollection : KeyedCollection<string, EntityField> {
        protected override string GetKeyForItem(EntityField item) {
            return item.Name;
        }
    }
}
