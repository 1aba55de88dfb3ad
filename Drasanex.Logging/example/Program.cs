/*
 * Runs the logging library end to end: logs four messages at different levels, flushes them, then
 * reads them back through a log inquiry and the SQLite persistence. RunningContext supplies the
 * Kernel that both readers take as their context.
 */
using System;
using Drasanex.Data;

namespace Drasanex.Logging.Example
{
    /// <summary>Logs a few messages through Drasanex.Log, then reads them back from the SQLite log store.</summary>
    internal static class Program
    {
        private sealed class RunningContext : IRunningContext
        {
            private readonly Kernel kernel = new Kernel();

            public Kernel Kernel
            {
                get { return kernel; }
            }
        }

        private static void Main()
        {
            ILogger logger = Log.GetLogger(typeof(Program));
            logger.Debug("Service starting");
            logger.Info("Switch {0} turned on", 3);
            logger.Warn("Switch 4 answered late");
            logger.Error("Switch 5 did not answer", new TimeoutException("no reply in 5 s"));
            Log.FlushBuffers();

            var context = new RunningContext();
            // The inquiry type is created by name from the assembly that holds SQLiteAppender and
            // is used only through ILogInquiry.
            var inquiry = (ILogInquiry)Activator.CreateInstance(typeof(SQLiteAppender).Assembly.GetType("Drasanex.Logging.LogInquiry"));
            // All five levels are switched on, so no message is filtered out by level.
            var allLevels = new LogFiltercondition { DebugLevel = true, InfoLevel = true, WarnLevel = true, ErrorLevel = true, FatalLevel = true };

            SimpleTable page = inquiry.List(context, allLevels, new PagingInfo(0, 3));
            Console.WriteLine("{0} messages in the log; the newest 3:", page.PagingInfo.RecordCount);
            foreach (SimpleTableRow row in page.Rows)
                Console.WriteLine("  #{0} {1,-5} {2}", row["RunningNumber"], (LogLevel)row["Level"], row["Message"]);

            // The first row of the page is taken as the newest message for both lookups below.
            SimpleTableRow newest = page.Rows[0];
            SimpleTableRow byId = inquiry.Get(context, (Guid)newest["Id"]);
            Console.WriteLine("By id:             {0} ({1})", byId["Message"], byId["Exception"]);
            SimpleTableRow byNumber;
            // One less than the newest running number finds the message logged before it, e.g. #4
            // gives #3; when TryGet returns false nothing is printed.
            if (inquiry.TryGet(context, (long)newest["RunningNumber"] - 1, out byNumber))
                Console.WriteLine("By running number: " + byNumber["Message"]);

            LogInfo info = SQLiteLogPersistence.GetInstance(context).GetInfo(context);
            Console.WriteLine("Info: {0} messages, {1} errors, {2} fatal", info.Counter, info.Error, info.Fatal);
        }
    }
}
