using System.Data;
using Drasanex.Data;

namespace Drasanex.Expressive {
    /// <summary>
    /// A condition on the value of one field.
    /// </summary>
    public sealed class VariableExpression : Expression {
        private readonly string fieldName;
        private readonly object value;

        private VariableExpression(string fieldName, object value) {
            this.fieldName = fieldName;
            this.value = value;
        }

        /// <summary>
        /// Returns the condition that the field equals the value.
        /// </summary>
        public static Expression Eq(string fieldName, object value) {
            ArgumentValidation.CheckEmpty("fieldName", fieldName);
            ArgumentValidation.CheckNull("value", value);
            return new VariableExpression(fieldName, value);
        }

        internal override string ToSql(Entity entity, IDbCommand command) {
            EntityField field = entity.Fields[this.fieldName];
            return "[" + field.Name + "] = " + Dao.AddParameter(command, field.Type.DbType, this.value);
        }
    }
}
