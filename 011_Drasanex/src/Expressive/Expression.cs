using System.Data;
using Drasanex.Data;

namespace Drasanex.Expressive {
    /// <summary>
    /// A condition that records of an entity match or not.
    /// </summary>
    public abstract class Expression {
        /// <summary>
        /// Returns the condition that either matches; a null left gives the right.
        /// </summary>
        public static Expression Or(Expression left, Expression right) {
            if (left == null) {
                return right;
            }
            if (right == null) {
                return left;
            }
            return new OrExpression(left, right);
        }

        /// <summary>
        /// Returns the SQL of the condition over the entity's table, adding its values to the command as parameters.
        /// </summary>
        internal abstract string ToSql(Entity entity, IDbCommand command);

        private sealed class OrExpression : Expression {
            private readonly Expression left;
            private readonly Expression right;

            internal OrExpression(Expression left, Expression right) {
                this.left = left;
                this.right = right;
            }

            internal override string ToSql(Entity entity, IDbCommand command) {
                return "(" + this.left.ToSql(entity, command) + ") OR (" + this.right.ToSql(entity, command) + ")";
            }
        }
    }
}
