/*
 * Checks the helper conversions through round trips and fixed cases: duration and time strings,
 * turn-off times on a given day, enum parsing with its fallback, whether a switch end time still
 * lies ahead, and building then splitting keys and task names.
 */
using System;
using DRASANEX.CrossCutter.Helper;
using Xunit;

namespace DRASANEX.CrossCutter.Tests
{
    public class HelperTests
    {
        [Fact]
        public void ReadsBackTheDurationsAndTimesItWrites()
        {
            // One day, 2 hours, 3 minutes and 4 seconds, so the expected string pads hours,
            // minutes and seconds to two digits after the day count.
            var duration = new TimeSpan(1, 2, 3, 4);
            Assert.Equal("1 02:03:04", DateTimeHelper.ConvertToSmartServerTime(duration));
            Assert.Equal(duration, DateTimeHelper.ConvertToSmartServerTime(duration).ConvertToTimeSpan());

            var turnOffAt = new DateTime(2024, 6, 21, 13, 30, 0);
            Assert.Equal(turnOffAt.TimeOfDay, DateTimeHelper.GetDateTimeDisplayHourMinuets(turnOffAt).ConvertToTimeSpanHourMinuets());

            Assert.Equal("1 day, 2 hours, 3 minutes, 4 seconds", DateTimeHelper.GetPlainEnglishTimePhrase(duration));
            Assert.Throws<FormatException>(() => "ten minutes".ConvertToTimeSpan());
        }

        [Fact]
        public void EndsATurnOffAtTimeOnTheDayGiven()
        {
            var day = new DateTime(2024, 6, 21, 8, 0, 0);
            var timeOfDayTicks = new TimeSpan(13, 30, 0).Ticks.ToString();
            // The ticks of a full DateTime on another date must still give the day passed in, so
            // only its 13:30 time of day is kept.
            var dateTimeTicks = new DateTime(2020, 1, 2, 13, 30, 0).Ticks.ToString();

            Assert.Equal(new DateTime(2024, 6, 21, 13, 30, 0), DateTimeHelper.ConvertEndAtThisTime(timeOfDayTicks, day));
            Assert.Equal(new DateTime(2024, 6, 21, 13, 30, 0), DateTimeHelper.ConvertEndAtThisTime(dateTimeTicks, day));
        }

        [Fact]
        public void ParsesEnumNamesAndNumbersAndDefaultsTheRest()
        {
            Assert.Equal(DayOfWeek.Friday, "friday".ParseEnum<DayOfWeek>());
            // DayOfWeek.Friday has the value 5, so the number parses as well; unknown text and
            // null fall back to Sunday, the value 0.
            Assert.Equal(DayOfWeek.Friday, ConversionHelpers.ParseEnum<DayOfWeek>("5"));
            Assert.Equal(DayOfWeek.Sunday, ConversionHelpers.ParseEnum<DayOfWeek>("someday"));
            Assert.Equal(DayOfWeek.Sunday, ConversionHelpers.ParseEnum<DayOfWeek>(null));
        }

        [Fact]
        public void TellsARunningSwitchFromAStoppedOne()
        {
            var now = DateTime.UtcNow;
            Assert.True(now.AddMinutes(5).Ticks.ToString().IsSwitchActive());
            Assert.False(ConversionHelpers.IsSwitchActive(now.AddMinutes(-5).Ticks.ToString()));
            // An end time that has already passed gives zero remaining, not a negative span.
            Assert.Equal(TimeSpan.Zero, ConversionHelpers.RunTimeRemaining(now, now.AddMinutes(-5)));
        }

        [Fact]
        public void SplitsTheKeysItBuilds()
        {
            var key = FormatingHelper.BuildNeuronIdPortId("0503B6947400", "1");
            Assert.Equal(new[] { "0503B6947400", "1" }, EasySwitchHelper.ExtractNeronIdPortId(key));

            var id = Guid.NewGuid();
            // The name holds two guids, and the one expected back is the first, upper-cased one,
            // not the trailing one.
            var taskName = string.Format("EASW_0503B6947400_B_{0}_{1}", id.ToString().ToUpper(), Guid.NewGuid());
            Assert.Equal(id, taskName.FindScheduleTaskGuid());
        }
    }
}
