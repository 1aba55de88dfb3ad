using Drasanex.Data;

namespace Drasanex.Data.Expressive {
    /// <summary>
    /// A sort order of query results.
    /// </summary>
    public sealed class Order {
        private readonly string fieldName;

        private Order(string fieldName) {
            this.fieldName = fieldName;
        }

        /// <summary>
        /// Returns the order by the field, largest first.
        /// </summary>
        public static Order Desc(string fieldName) {
            ArgumentValidation.CheckEmpty("fieldName", fieldName);
            return new Order(fieldName);
        }

        internal string ToSql(Entity entity) {
            return "[" + entity.Fields[this.fieldName].Name + "] DESC";
        }
    }
}
