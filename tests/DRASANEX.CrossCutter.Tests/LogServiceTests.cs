/*
 * Checks that LogService.Schedule fills the {0} placeholder and appends a line to the schedule log
 * in the Logs folder beside the configured data folder. Each line holds a timestamp and the
 * message, split on '~'. Only the last line is read, because earlier runs may have left lines.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DRASANEX.CrossCutter.Logging;
using Xunit;

namespace DRASANEX.CrossCutter.Tests
{
    public class LogServiceTests
    {
        [Fact]
        public void WritesScheduleLinesToTheActivityLogBesideTheDataFolder()
        {
            new LogService(GetType()).Schedule("Switch {0} turned on.", "0503B6947400");

            // App.config: EasyAutomationDataPath = ActivityLogTest/Data.
            var values = File.ReadAllLines(Path.Combine("ActivityLogTest", "Logs", "Logging_ScheduleInfo.txt")).Last().Split('~');
            DateTime loggedAt;
            // The timestamp must match this exact pattern in the invariant culture, with the
            // milliseconds after a comma.
            Assert.True(DateTime.TryParseExact(values[0], "yyyy-MM-dd HH:mm:ss,fff", CultureInfo.InvariantCulture, DateTimeStyles.None, out loggedAt));
            Assert.Equal("Switch 0503B6947400 turned on.", values[1]);
        }
    }
}
