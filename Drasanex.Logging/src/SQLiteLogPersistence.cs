/*
 * Stores log records and a single-row summary of counters in a SQLite file inside a configured
 * directory. The file is found by its name pattern or, when none exists, written from an embedded
 * template. The Log and Info entity definitions go to the base persistence so the data-access
 * layer can load, list and save them. A second, raw ADO.NET path builds the parameterized insert
 * and reads or updates the Info row on a caller-supplied connection. InitializeInfo must create
 * the Info row before SaveInfo can change anything, because the update only touches existing rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Drasanex.Data;
using System.Reflection;
using Drasanex.Data.Expressive;
using Drasanex.Expressive;
using Drasanex.Security;

namespace Drasanex.Logging
{
    public sealed class SQLiteLogPersistence : SQLitePersistence
    {
        public const string SQL_INSERT = @"INSERT INTO [Log] ([Id], [RunningNumber], [Date], [Thread], [Level], [Logger], [Brief], [Message], [Exception], [StackTrace], [EraId], [RunId], [SessionId], [PersonKey], [ResponderMoldId], [ResponderId], [MetaModelSource], [MetaModelKey])
   VALUES (@Id, @RunningNumber, @Date, @Thread, @Level, @Logger, @Brief, @Message, @Exception, @StackTrace, @EraId, @RunId, @SessionId, @PersonKey, @ResponderMoldId, @ResponderId, @MetaModelSource, @MetaModelKey)";
        public const string FILE_NAME = "log";
        public const string FILE_NAME_EXTENSION = ".db3";
        /// <summary>
        /// There is no WHERE clause, so every row of Info is overwritten; the table is meant to
        /// hold the one row seeded by InitializeInfo.
        /// </summary>
        private const string SQL_INFO_UPDATE = @"UPDATE [Info] SET [Counter] = @Counter,
[Error] = @Error,
[Fatal] = @Fatal";

        #region Log Info

        /// <summary>
        /// Reads only the first Info row of an already open connection and throws
        /// NotSupportedException when the table is empty, whereas the instance GetInfo returns a
        /// zeroed LogInfo in that case.
        /// </summary>
        internal static LogInfo GetInfo(IDbConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM [Info]";
                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                        return new LogInfo
                        {
                            Counter = reader.GetInt64(reader.GetOrdinal("Counter")),
                            Error = reader.GetInt32(reader.GetOrdinal("Error")),
                            Fatal = reader.GetInt32(reader.GetOrdinal("Fatal"))
                        };
                }
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// When Info has no row the update matches nothing and the counters are silently not
        /// stored.
        /// </summary>
        internal static void SaveInfo(IDbConnection connection, LogInfo info)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = SQL_INFO_UPDATE;
                command.CommandType = CommandType.Text;
                // The parameters must exist before SetValue runs, because SetValue looks them up
                // by name and casts them.
                AddParameter(command, "Counter", DbType.Int64);
                AddParameter(command, "Error", DbType.Int32);
                AddParameter(command, "Fatal", DbType.Int32);
                SetValue(command, "Counter", info.Counter);
                SetValue(command, "Error", info.Error);
                SetValue(command, "Fatal", info.Fatal);
                command.ExecuteNonQuery();
            }
        }

        #endregion

        /// <summary>
        /// Returns the first file that GetFiles lists matching log(*).db3, for example
        /// log(abc).db3. The directory must already exist, or GetFiles throws.
        /// </summary>
        private static string EnsureFilePath(string directoryPath)
        {
            var di = new DirectoryInfo(directoryPath);
            var files = di.GetFiles(FILE_NAME + "(*)" + FILE_NAME_EXTENSION);
            FileInfo file;
            if (files.Length == 0)
            {
                using (var stream = typeof(SQLiteLogPersistence).Assembly.GetManifestResourceStream("Drasanex.Logging.Template.db3"))
                {
                    if (stream == null) throw new CodeException("Cannot load resource: Drasanex.Logging.Template.db3.");
                    // A file that already matches the pattern is returned as is and is never
                    // compared with or replaced by the template.
                    var bytes = Util.ReadAllBytes(stream);
                    // The name carries the first 10 hex characters of the template's SHA-1, giving
                    // log(<10 hex chars>).db3, so the same template always yields the same file
                    // name.
                    var hashPart = ShaHash.Hash(ShaType.Sha1, BinaryFormatType.Hex, bytes).Substring(0, 10);
                    file = new FileInfo(Path.Combine(directoryPath, FILE_NAME + "(" + hashPart + ")" + FILE_NAME_EXTENSION));
                    File.WriteAllBytes(file.FullName, bytes);
                }
            }
            else
                file = files[0];
            return file.FullName;
        }

        /// <summary>
        /// Because EnsureFilePath runs first, building a connection string can create the database
        /// file as a side effect.
        /// </summary>
        public static string BuildConnectionString(string directoryPath)
        {
            return BuildConnectionString(true, EnsureFilePath(directoryPath));
        }

        /// <summary>
        /// Internal, so outside code gets instances through GetInstance, which finds or creates the
        /// file path first.
        /// </summary>
        internal SQLiteLogPersistence(IRunningContext runningContext, string filePath) : base(runningContext, GetEntities(), false, true, filePath) { }

        #region CRUD

        /// <summary>
        /// Each data method opens its own dao and disposes it before returning, so no connection
        /// state is kept between calls.
        /// </summary>
        public Edata Get(IRunningContext runningContext, Guid id)
        {
            ArgumentValidation.CheckNull("runningContext", runningContext);
            using (var dao = OpenDao(runningContext))
                return dao.Load("Log", id);
        }

        /// <summary>
        /// The callback runs before the ordering is added, so callers can only filter: results
        /// always come newest first by RunningNumber. pagingInfo is passed by reference to
        /// Inquiry.List.
        /// </summary>
        public List<Edata> List(IRunningContext runningContext, Action<ICriteria> onCriteriaCreated, ref PagingInfo pagingInfo)
        {
            ArgumentValidation.CheckNull("runningContext", runningContext);
            using (var dao = OpenDao(runningContext))
            {
                var criteria = dao.CreateCriteria("Log");
                if (onCriteriaCreated != null) onCriteriaCreated(criteria);
                criteria.AddOrder(Order.Desc("RunningNumber"));
                return Inquiry.List(criteria, ref pagingInfo);
            }
        }

        public Entity GetEntity(IRunningContext runningContext)
        {
            ArgumentValidation.CheckNull("runningContext", runningContext);
            using (var dao = OpenDao(runningContext))
                return dao.EntityConfigurator.Get("Log");
        }

        /// <summary>
        /// Looks a record up by RunningNumber rather than Id; data is assigned in both outcomes and
        /// is null when nothing matched.
        /// </summary>
        public bool TryGetByOrdinal(IRunningContext runningContext, long runningNumber, out Edata data)
        {
            ArgumentValidation.CheckNull("runningContext", runningContext);
            using (var dao = OpenDao(runningContext))
            {
                var criteria = dao.CreateCriteria("Log").Add(VariableExpression.Eq("RunningNumber", runningNumber));
                return (data = criteria.UniqueResult()) != null;
            }
        }

        #endregion

        #region Log Info

        /// <summary>
        /// An empty Info table gives a default LogInfo instead of an exception, so callers can read
        /// counters before initialization.
        /// </summary>
        public LogInfo GetInfo(IRunningContext runningContext)
        {
            ArgumentValidation.CheckNull("runningContext", runningContext);
            using (var dao = OpenDao(runningContext))
            {
                var criteria = dao.CreateCriteria("Info");
                var data = criteria.UniqueResult();
                if (data == null) return new LogInfo();
                return new LogInfo
                {
                    Counter = data.GetInt64("Counter"),
                    Error = data.GetInt32("Error"),
                    Fatal = data.GetInt32("Fatal")
                };
            }
        }

        /// <summary>
        /// Returns early if any Info row exists, so repeated calls add nothing.
        /// </summary>
        internal void InitializeInfo(IRunningContext runningContext)
        {
            using (var dao = OpenDao(runningContext))
            {
                var criteria = dao.CreateCriteria("Info");
                if (criteria.GetRecordCount() > 0) return;
                var data = new Edata(dao.EntityConfigurator.Get("Info"));
                // 0L is needed because Counter is an Int64 field, while Error and Fatal are Int32.
                data["Counter"] = 0L;
                data["Error"] = 0;
                data["Fatal"] = 0;
                dao.Save(data);
            }
        }

        #endregion

        #region Insert

        /// <summary>
        /// Null is stored as is; use the overload with defaultValue to substitute a value when the
        /// input is null.
        /// </summary>
        public static void SetValue(IDbCommand command, string name, object value)
        {
            ((IDbDataParameter)command.Parameters[name]).Value = value;
        }

        public static void SetValue(IDbCommand command, string name, object value, object defaultValue)
        {
            ((IDbDataParameter)command.Parameters[name]).Value = value ?? defaultValue;
        }

        /// <summary>
        /// Adds one parameter per column of SQL_INSERT. String sizes match the lengths in
        /// CreateLogEntity (30, 255, 200, 50, 500), with int.MaxValue for the unbounded text
        /// columns. Calling it twice on one command adds every name a second time.
        /// </summary>
        public static void PrepareCommand(IDbCommand command)
        {
            AddParameter(command, "Id", DbType.Guid);
            AddParameter(command, "RunningNumber", DbType.Int64);
            // Date is held as a 64-bit integer, matching the Int64 Date field of the Log entity.
            AddParameter(command, "Date", DbType.Int64);
            AddParameter(command, "Thread", DbType.String, 30);
            AddParameter(command, "Level", DbType.Int32);
            AddParameter(command, "Logger", DbType.String, 255);
            AddParameter(command, "Brief", DbType.String, 200);
            AddParameter(command, "Message", DbType.String, int.MaxValue);
            AddParameter(command, "Exception", DbType.String, int.MaxValue);
            AddParameter(command, "StackTrace", DbType.String, int.MaxValue);
            AddParameter(command, "EraId", DbType.Int64);
            AddParameter(command, "RunId", DbType.Int64);
            AddParameter(command, "SessionId", DbType.Guid);
            AddParameter(command, "PersonKey", DbType.String, 50);
            AddParameter(command, "ResponderMoldId", DbType.Guid);
            AddParameter(command, "ResponderId", DbType.Guid);
            AddParameter(command, "MetaModelSource", DbType.Int32);
            AddParameter(command, "MetaModelKey", DbType.String, 500);
        }

        internal static void AddParameter(IDbCommand command, string name, DbType type)
        {
            var parameter = CreateParameter(command, name, type);
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Size matters for the string parameters, where it mirrors the column length.
        /// </summary>
        internal static void AddParameter(IDbCommand command, string name, DbType type, int size)
        {
            var parameter = CreateParameter(command, name, type);
            parameter.Size = size;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Only creates the parameter; callers decide whether to set a size and must add it to the
        /// command themselves.
        /// </summary>
        private static IDbDataParameter CreateParameter(IDbCommand command, string name, DbType type)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = type;
            return parameter;
        }

        #endregion

        #region Entities

        /// <summary>
        /// Log (Sn 1) and Info (Sn 2) are the only entities passed to the base constructor, so the
        /// data-access layer knows no other tables.
        /// </summary>
        internal static ICollection<Entity> GetEntities()
        {
            return new[] { CreateLogEntity(), CreateInfoEntity() };
        }

        private static Entity CreateLogEntity()
        {
            var entity = new Entity();
            entity.Name = "Log";
            entity.Sn = 1;
            entity.Writable = true;
            entity.Fields.Add(EntityField.Create("Id", Primitive.GuidType.Default));
            entity.Fields.Add(EntityField.Create("RunningNumber", Primitive.Int64Type.Default));
            entity.Fields.Add(EntityField.Create("Date", Primitive.Int64Type.Default));
            entity.Fields.Add(EntityField.Create("Thread", new Primitive.StringType(30)));
            entity.Fields.Add(EntityField.Create("Level", Primitive.Int32Type.Default));
            entity.Fields.Add(EntityField.Create("Logger", new Primitive.StringType(255)));
            entity.Fields.Add(EntityField.Create("Brief", new Primitive.StringType(200)));
            entity.Fields.Add(EntityField.Create("Message", Primitive.StringType.Max));
            entity.Fields.Add(EntityField.Create("Exception", Primitive.StringType.Max));
            entity.Fields.Add(EntityField.Create("StackTrace", Primitive.StringType.Max));
            entity.Fields.Add(EntityField.Create("EraId", Primitive.Int64Type.Default));
            entity.Fields.Add(EntityField.Create("RunId", Primitive.Int64Type.Default));
            entity.Fields.Add(EntityField.Create("SessionId", Primitive.GuidType.Default));
            entity.Fields.Add(EntityField.Create("PersonKey", new Primitive.StringType(50)));
            entity.Fields.Add(EntityField.Create("ResponderMoldId", Primitive.GuidType.Default));
            entity.Fields.Add(EntityField.Create("ResponderId", Primitive.GuidType.Default));
            entity.Fields.Add(EntityField.Create("MetaModelSource", Primitive.Int32Type.Default));
            entity.Fields.Add(EntityField.Create("MetaModelKey", new Primitive.StringType(500)));
            // Both the name and the field object are set, and Get loads a record by this field.
            entity.IdFieldName = "Id";
            entity.IdField = entity.Fields["Id"];
            return entity;
        }

        /// <summary>
        /// Info declares no id field; its single row is reached by criteria rather than by key.
        /// </summary>
        private static Entity CreateInfoEntity()
        {
            var entity = new Entity();
            entity.Name = "Info";
            entity.Sn = 2;
            entity.Writable = true;
            entity.Fields.Add(EntityField.Create("Counter", Primitive.Int64Type.Default));
            entity.Fields.Add(EntityField.Create("Error", Primitive.Int32Type.Default));
            entity.Fields.Add(EntityField.Create("Fatal", Primitive.Int32Type.Default));
            return entity;
        }

        #endregion

        /// <summary>
        /// The factory passed to GetSingleton reads the log directory from the current EaProperties
        /// and may create the database file.
        /// </summary>
        public static SQLiteLogPersistence GetInstance(IRunningContext runningContext)
        {
            ArgumentValidation.CheckNull("runningContext", runningContext);
            return runningContext.Kernel.ObjectPool.GetSingleton(() =>
            {
                var properties = EaProperties.GetCurrent().Log;
                // The runningContext of the call that runs the factory is the one given to the
                // constructor.
                return new SQLiteLogPersistence(runningContext, EnsureFilePath(properties.DirectoryPath));
            });
        }
    }
}
