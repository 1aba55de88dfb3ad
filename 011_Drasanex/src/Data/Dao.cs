using System;
using System.Data;
using System.Linq;
using Drasanex.Expressive;

namespace Drasanex.Data {
    /// <summary>
    /// Reads and writes the records of a persistence over one open connection.
    /// </summary>
    public sealed class Dao : IDisposable {
        private readonly IDbConnection connection;
        private readonly EntityConfigurator entityConfigurator;

        internal Dao(IDbConnection connection, EntityConfigurator entityConfigurator) {
            this.connection = connection;
            this.entityConfigurator = entityConfigurator;
        }

        public EntityConfigurator EntityConfigurator {
            get {
                return this.entityConfigurator;
            }
        }

        /// <summary>
        /// Returns a query of the entity's records.
        /// </summary>
        public ICriteria CreateCriteria(string entityName) {
            return new Criteria(this.connection, this.entityConfigurator.Get(entityName));
        }

        /// <summary>
        /// Returns the record with the key; throws when there is none.
        /// </summary>
        public Edata Load(string entityName, Guid id) {
            Entity entity = this.entityConfigurator.Get(entityName);
            Edata data = CreateCriteria(entityName).Add(VariableExpression.Eq(entity.IdFieldName, id)).UniqueResult();
            if (data == null) {
                throw new EaException("No " + entityName + " record has the key " + id + ".");
            }
            return data;
        }

        /// <summary>
        /// Inserts the record.
        /// </summary>
        public void Save(Edata data) {
            ArgumentValidation.CheckNull("data", data);
            Entity entity = data.Entity;
            using (IDbCommand command = this.connection.CreateCommand()) {
                string values = string.Join(", ", entity.Fields.Select(field => AddParameter(command, field.Type.DbType, data[field.Name] ?? DBNull.Value)));
                command.CommandText = "INSERT INTO [" + entity.Name + "] (" +
                    string.Join(", ", entity.Fields.Select(field => "[" + field.Name + "]")) + ") VALUES (" + values + ")";
                command.ExecuteNonQuery();
            }
        }

        public void Dispose() {
            this.connection.Close();
        }

        /// <summary>
        /// Adds the value to the command as a parameter and returns its name in the SQL.
        /// </summary>
        internal static string AddParameter(IDbCommand command, DbType type, object value) {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = "p" + command.Parameters.Count;
            parameter.DbType = type;
            parameter.Value = value;
            command.Parameters.Add(parameter);
            return "@" + parameter.ParameterName;
        }
    }
}
