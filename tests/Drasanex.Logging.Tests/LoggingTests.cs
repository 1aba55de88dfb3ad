/*
 * Logs through ILogger, flushes the buffers into the SQLite log files and reads the messages back,
 * both through the LogInquiry class made by reflection and through SQLiteLogPersistence directly.
 * The constructor deletes the log files first, and xUnit builds a new instance for each test, so
 * each test counts only its own messages. The tests check newest-first paging, the level filter,
 * lookup by id and by running number, skipping debug messages, and the counters of all, error and
 * fatal messages.
 */
using System;
using System.IO;
using System.Linq;
using Drasanex.Data;
using Xunit;

namespace Drasanex.Logging.Tests
{
    public class LoggingTests
    {
        private readonly ILogger logger = Log.GetLogger(typeof(LoggingTests));
        private readonly IRunningContext context = new RunningContext();
        /// <summary>
        /// LogInquiry is made through Activator from its name in the assembly of SQLiteAppender, so
        /// its type is not referenced directly here.
        /// </summary>
        private readonly ILogInquiry inquiry = (ILogInquiry)Activator.CreateInstance(typeof(SQLiteAppender).Assembly.GetType("Drasanex.Logging.LogInquiry"));

        public LoggingTests()
        {
            foreach (var file in Directory.GetFiles(EaProperties.GetCurrent().Log.DirectoryPath, "log(*).db3"))
                File.Delete(file);
        }

        [Fact]
        public void LoggedMessagesAreListedNewestFirstPageByPage()
        {
            logger.Debug("one");
            logger.Info("two {0}", 2);
            logger.Warn("three");
            logger.Error("four", new InvalidOperationException("bad"));
            // Messages stay buffered until flushed, so every test flushes before reading.
            Log.FlushBuffers();

            var all = new LogFiltercondition { DebugLevel = true, InfoLevel = true, WarnLevel = true, ErrorLevel = true, FatalLevel = true };
            var first = inquiry.List(context, all, new PagingInfo(0, 3));
            // With four records and a page size of 3, page 0 holds the three newest and page 1 the
            // oldest.
            var second = inquiry.List(context, all, new PagingInfo(1, 3));

            Assert.Equal(4, first.PagingInfo.RecordCount);
            Assert.Equal(new object[] { "four", "three", "two 2", "one" }, first.Rows.Concat(second.Rows).Select(row => row["Message"]));
            // Levels come back as the int value of LogLevel.
            Assert.Equal(new object[] { (int)LogLevel.Error, (int)LogLevel.Warn, (int)LogLevel.Info }, first.Rows.Select(row => row["Level"]));
            Assert.Contains("bad", (string)first.Rows[0]["Exception"]);
        }

        [Fact]
        public void ListKeepsOnlyTheChosenLevels()
        {
            logger.Info("info");
            logger.Warn("warn");
            logger.Fatal("fatal");
            Log.FlushBuffers();

            // Only the chosen levels are listed, newest first; a condition with no level set
            // matches nothing.
            var chosen = inquiry.List(context, new LogFiltercondition { WarnLevel = true, FatalLevel = true }, new PagingInfo());
            var none = inquiry.List(context, new LogFiltercondition(), new PagingInfo());

            Assert.Equal(new object[] { "fatal", "warn" }, chosen.Rows.Select(row => row["Message"]));
            Assert.Empty(none.Rows);
        }

        [Fact]
        public void MessageIsFoundByIdAndByRunningNumber()
        {
            logger.Info("find me");
            Log.FlushBuffers();
            var listed = inquiry.List(context, new LogFiltercondition { InfoLevel = true, DebugLevel = true, WarnLevel = true, ErrorLevel = true, FatalLevel = true }, new PagingInfo()).Rows.Single();

            SimpleTableRow byNumber, missing;
            Assert.True(inquiry.TryGet(context, (long)listed["RunningNumber"], out byNumber));
            // Only one message exists, so the next running number finds nothing and TryGet returns
            // false.
            Assert.False(inquiry.TryGet(context, (long)listed["RunningNumber"] + 1, out missing));
            Assert.Equal("find me", byNumber["Message"]);
            Assert.Equal("find me", inquiry.Get(context, (Guid)listed["Id"])["Message"]);
        }

        [Fact]
        public void DebugIsSkippedWhenIgnoreDebugIsSet()
        {
            LogContext.Current.IsIgnoreDebug = true;
            try
            {
                logger.Debug("skipped");
                logger.Info("kept");
                Log.FlushBuffers();
            }
            finally
            {
                // Reset in finally so later logging in this context writes debug messages again
                // even if a step above throws.
                LogContext.Current.IsIgnoreDebug = false;
            }

            var persistence = SQLiteLogPersistence.GetInstance(context);
            var paging = new PagingInfo();
            var rows = persistence.List(context, null, ref paging);
            Assert.Equal(new object[] { "kept" }, rows.Select(data => data["Message"]));
            // Counter is 1, so the skipped debug message was not counted either.
            Assert.Equal(1, persistence.GetInfo(context).Counter);
        }

        [Fact]
        public void InfoCountsAllMessagesAndErrorsAndFatalsAcrossFlushes()
        {
            logger.Error("error");
            Log.FlushBuffers();
            logger.Info("info");
            logger.Fatal("fatal", new Exception("x"), new System.Diagnostics.StackTrace());
            logger.Fatal("fatal");
            Log.FlushBuffers();

            var info = SQLiteLogPersistence.GetInstance(context).GetInfo(context);
            // The counts add up over both flushes, and both Fatal overloads, with and without an
            // exception and stack trace, count as fatal.
            Assert.Equal(new long[] { 4, 1, 2 }, new long[] { info.Counter, info.Error, info.Fatal });
        }

        private sealed class RunningContext : IRunningContext
        {
            private readonly Kernel kernel = new Kernel();

            public Kernel Kernel
            {
                get { return kernel; }
            }
        }
    }
}
