using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace Drasanex.Data {
    /// <summary>
    /// The records of some entities in one SQLite file.
    /// </summary>
    public class SQLitePersistence {
        private readonly EntityConfigurator entityConfigurator;
        private readonly string connectionString;

        protected SQLitePersistence(IRunningContext runningContext, ICollection<Entity> entities, bool readOnly, bool failIfMissing, string filePath) {
            ArgumentValidation.CheckNull("runningContext", runningContext);
            ArgumentValidation.CheckNull("entities", entities);
            this.entityConfigurator = new EntityConfigurator(entities);
            var builder = new SqliteConnectionStringBuilder(BuildConnectionString(failIfMissing, filePath));
            builder.ReadOnly = readOnly;
            this.connectionString = builder.ConnectionString;
        }

        /// <summary>
        /// Returns a new, closed connection of the SQLite provider.
        /// </summary>
        public static IDbConnection CreateConnection() {
            return new SqliteConnection();
        }

        /// <summary>
        /// Returns the connection string of the SQLite file.
        /// </summary>
        protected static string BuildConnectionString(bool failIfMissing, string filePath) {
            ArgumentValidation.CheckEmpty("filePath", filePath);
            var builder = new SqliteConnectionStringBuilder();
            builder.DataSource = filePath;
            builder.FailIfMissing = failIfMissing;
            return builder.ConnectionString;
        }

        /// <summary>
        /// Opens a connection to the file; dispose of the DAO to close it.
        /// </summary>
        protected Dao OpenDao(IRunningContext runningContext) {
            ArgumentValidation.CheckNull("runningContext", runningContext);
            IDbConnection connection = CreateConnection();
            connection.ConnectionString = this.connectionString;
            connection.Open();
            return new Dao(connection, this.entityConfigurator);
        }
    }
}
