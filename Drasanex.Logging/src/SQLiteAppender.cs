/*
 * A log4net buffering appender that writes each flushed batch of events into the Log table of the
 * SQLite store named in the current properties. SendBuffer opens a connection and a prepared
 * INSERT through Prepare, inserts each event inside one transaction, updates the LogInfo tallies,
 * saves them and commits. A failure inside the try is reported to Drasanex.Log.SetAppenderError
 * instead of being rethrown, and the command and connection are released after every batch.
 */
using System;
using System.Data;
using System.Threading;
using Drasanex.Data;
using log4net.Appender;
using log4net.Core;
using log4net.Util;

namespace Drasanex.Logging
{
    /// <summary>
    /// SQLite 用ログ出力クラスです。
    /// </summary>
    public sealed class SQLiteAppender : BufferingAppenderSkeleton
    {
        /// <summary>
        /// A new connection is opened on each call, so every batch opens and closes its own
        /// connection. The @ names in CommandText correspond to the names passed to SetValue.
        /// </summary>
        private void Prepare(out IDbConnection connection, out IDbCommand command)
        {
            var logProperties = EaProperties.GetCurrent().Log;
            string connectionString = SQLiteLogPersistence.BuildConnectionString(logProperties.DirectoryPath);

            connection = SQLitePersistence.CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();

            command = connection.CreateCommand();
            command.CommandText = "INSERT INTO [Log] ([Id], [RunningNumber], [Date], [Thread], [Level], [Logger], [Brief], [Message], [Exception], [StackTrace], [EraId], [RunId], [SessionId], [PersonKey], [ResponderMoldId], [ResponderId], [MetaModelSource], [MetaModelKey])" +
                "\r\n   VALUES (@Id, @RunningNumber, @Date, @Thread, @Level, @Logger, @Brief, @Message, @Exception, @StackTrace, @EraId, @RunId, @SessionId, @PersonKey, @ResponderMoldId, @ResponderId, @MetaModelSource, @MetaModelKey)";
            command.CommandType = CommandType.Text;
            SQLiteLogPersistence.PrepareCommand(command);
        }

        protected override void SendBuffer(LoggingEvent[] events)
        {
            IDbConnection connection;
            IDbCommand command;
            // Prepare runs before the try, so an exception while opening the connection propagates
            // to log4net rather than reaching SetAppenderError.
            Prepare(out connection, out command);

            try
            {
                var info = SQLiteLogPersistence.GetInfo(connection);

                // The inserts and the tally update share one transaction; if anything throws
                // before Commit, disposing the transaction rolls the whole batch back.
                using (var tx = connection.BeginTransaction())
                {
                    foreach (var loggingEvent in events)
                    {
                        var loggingEventData = loggingEvent.GetLoggingEventData();
                        var propertiesDictionary = loggingEventData.Properties;

                        // A Debug event whose context had IsIgnoreDebug set is dropped before
                        // counting, so it is neither stored nor tallied.
                        if (loggingEventData.Level == Level.Debug && (bool)propertiesDictionary["IsIgnoreDebug"])
                            continue;

                        SetInfo(info, loggingEventData.Level);

                        SQLiteLogPersistence.SetValue(command, "Id", propertiesDictionary["Id"]);
                        SQLiteLogPersistence.SetValue(command, "RunningNumber", propertiesDictionary["RunningNumber"]);

                        SQLiteLogPersistence.SetValue(command, "Date", loggingEventData.TimeStamp.Ticks);
                        SQLiteLogPersistence.SetValue(command, "Thread", loggingEventData.ThreadName);
                        SQLiteLogPersistence.SetValue(command, "Level", (int)Log4NetLogger.ToLogLevel(loggingEventData.Level));
                        SQLiteLogPersistence.SetValue(command, "Logger", loggingEventData.LoggerName);
                        // Brief and Message both receive the full rendered message.
                        SQLiteLogPersistence.SetValue(command, "Brief", loggingEventData.Message);
                        SQLiteLogPersistence.SetValue(command, "Message", loggingEventData.Message);
                        SQLiteLogPersistence.SetValue(command, "Exception", loggingEventData.ExceptionString);

                        // Properties that SetProperties may leave out, such as StackTrace and
                        // SessionId, are passed with a fallback value for the column.
                        SQLiteLogPersistence.SetValue(command, "StackTrace", propertiesDictionary["StackTrace"], string.Empty);

                        SQLiteLogPersistence.SetValue(command, "EraId", propertiesDictionary["EraId"], 0L);
                        SQLiteLogPersistence.SetValue(command, "RunId", propertiesDictionary["RunId"], 0L);
                        SQLiteLogPersistence.SetValue(command, "SessionId", propertiesDictionary["SessionId"], Guid.Empty);
                        SQLiteLogPersistence.SetValue(command, "PersonKey", propertiesDictionary["PersonKey"], string.Empty);
                        SQLiteLogPersistence.SetValue(command, "ResponderMoldId", propertiesDictionary["ResponderMoldId"], Guid.Empty);
                        SQLiteLogPersistence.SetValue(command, "ResponderId", propertiesDictionary["ResponderId"], Guid.Empty);
                        SQLiteLogPersistence.SetValue(command, "MetaModelSource", propertiesDictionary["MetaModelSource"], 0);
                        SQLiteLogPersistence.SetValue(command, "MetaModelKey", propertiesDictionary["MetaModelKey"], string.Empty);

                        // The same prepared command is reused for every event, and only its
                        // parameter values change between events.
                        command.ExecuteNonQuery();
                    }

                    SQLiteLogPersistence.SaveInfo(connection, info);

                    tx.Commit();
                }
            }
            catch (Exception ex)
            {
                Drasanex.Log.SetAppenderError(ex);
            }
            finally
            {
                if (command != null) command.Dispose();
                if (connection != null) connection.Close();
            }
        }

        /// <summary>
        /// Fatal raises Counter and Fatal, Error raises Counter and Error, and any other level
        /// raises only Counter; for example, one Warn and two Error events add 3 to Counter and 2
        /// to Error.
        /// </summary>
        private static void SetInfo(LogInfo info, Level level)
        {
            if (level.Value == Level.Fatal.Value)
            {
                info.AddFatal();
            }
            else if (level.Value == Level.Error.Value)
            {
                info.AddError();
            }
            else
            {
                info.Add();
            }
        }
    }
}
