/*
 * Builds and runs SELECT statements over one entity's table. Callers add conditions and orders,
 * then call List, GetRecordCount or UniqueResult, which reads through List. Each call creates its
 * own command and builds its WHERE text and parameters from the stored expressions, so the same
 * criteria can run more than once. The Nothing flag short-circuits every query without touching
 * the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drasanex.Data.Expressive;
using Drasanex.Expressive;

namespace Drasanex.Data {
    /// <summary>
    /// A query of one entity's table, run as parameterized SQL on the connection of a <see cref="Dao"/>.
    /// </summary>
    internal sealed class Criteria : ICriteria {
        /// <summary>
        /// The owning Dao shares this connection and nothing here closes it; disposing the Dao
        /// closes it.
        /// </summary>
        private readonly IDbConnection connection;
        private readonly Entity entity;
        private readonly List<Expression> expressions = new List<Expression>();
        private readonly List<Order> orders = new List<Order>();
        /// <summary>
        /// When set, GetRecordCount returns 0 and List returns an empty list without running any
        /// SQL.
        /// </summary>
        private bool nothing;

        internal Criteria(IDbConnection connection, Entity entity) {
            this.connection = connection;
            this.entity = entity;
        }

        public ICriteria Add(Expression expression) {
            ArgumentValidation.CheckNull("expression", expression);
            this.expressions.Add(expression);
            return this;
        }

        public ICriteria AddOrder(Order order) {
            ArgumentValidation.CheckNull("order", order);
            this.orders.Add(order);
            return this;
        }

        public ICriteria Nothing(bool nothing) {
            this.nothing = nothing;
            return this;
        }

        public Edata UniqueResult() {
            // Asking for at most two rows is enough to tell one match from several.
            List<Edata> list = List(0, 2);
            if (list.Count > 1) {
                throw new EaException("More than one " + this.entity.Name + " record matches.");
            }
            return list.Count == 0 ? null : list[0];
        }

        public long GetRecordCount() {
            if (this.nothing) {
                return 0;
            }
            using (IDbCommand command = this.connection.CreateCommand()) {
                command.CommandText = "SELECT COUNT(*) FROM [" + this.entity.Name + "]" + BuildWhere(command);
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        public List<Edata> List(int firstResult, int maxResults) {
            var list = new List<Edata>();
            if (this.nothing) {
                return list;
            }
            using (IDbCommand command = this.connection.CreateCommand()) {
                // Columns are listed in entity.Fields order, so reader column i below is field i.
                string columns = string.Join(", ", this.entity.Fields.Select(field => "[" + field.Name + "]"));
                string sql = "SELECT " + columns + " FROM [" + this.entity.Name + "]" + BuildWhere(command);
                if (this.orders.Count > 0) {
                    sql += " ORDER BY " + string.Join(", ", this.orders.Select(order => order.ToSql(this.entity)));
                }
                // Parameters are named from the command's parameter count, so with one WHERE
                // parameter @p0 this gives LIMIT @p1 OFFSET @p2. SQLite treats a negative LIMIT as
                // no limit, which is how a maxResults below 0 returns every row.
                sql += " LIMIT " + Dao.AddParameter(command, DbType.Int32, maxResults) +
                    " OFFSET " + Dao.AddParameter(command, DbType.Int32, firstResult);
                command.CommandText = sql;
                using (IDataReader reader = command.ExecuteReader()) {
                    while (reader.Read()) {
                        var data = new Edata(this.entity);
                        for (int i = 0; i < this.entity.Fields.Count; i++) {
                            // DBNull becomes null, the same value the Edata indexer gives a field
                            // with no value.
                            data[this.entity.Fields[i].Name] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        }
                        list.Add(data);
                    }
                }
            }
            return list;
        }

        private string BuildWhere(IDbCommand command) {
            if (this.expressions.Count == 0) {
                return string.Empty;
            }
            // Each condition is parenthesized so that an OR inside one does not bind across the
            // AND; its parameters are added to the command as the text is built.
            return " WHERE " + string.Join(" AND ", this.expressions.Select(expression => "(" + expression.ToSql(this.entity, command) + ")"));
        }
    }
}
