/*
 * Runs the validation rules and the recurrence calculator directly, with no service. A SetEC
 * parameter goes through ValidationManager, and weekly and daily recurrences are worked out from a
 * fixed start date that falls on a Monday.
 */
using System;
using System.Linq;
using DRASANEX.CrossCutter.Rules;
using DRASANEX.Domain.Engine;
using DRASANEX.Domain.Managers;
using DRASANEX.Domain.Parameters;
using Xunit;

namespace DRASANEX.Domain.Tests
{
    public class RulesTests
    {
        private static ListOfBrokenRules validate(BaseParameter parameter)
        {
            // The broken rules are read only after Validate has run on the parameter.
            var manager = new ValidationManager(parameter);
            manager.Validate();
            return manager.RulesBroken;
        }

        [Fact]
        public void RejectsABadPositionAndDurationButTakesTheDefaultPosition()
        {
            var setEc = new SetEC
            {
                GPS = "-133.86, 151.21", GPSChanged = true,
                Port_Max_Irrigation = "1:00", Port_Max_IrrigationChanged = true,
                Port_Max_Lights = "00 03:00:00", Port_Max_LightsChanged = true
            };
            // Only these two rules must break, in this order, while the lights maximum in
            // days-and-time form passes.
            Assert.Equal(new[] { "GPS", "Port_Max_Irrigation" }, validate(setEc).BrokenRules.Select(r => r.RuleBroken));

            // The position that /Action=SetEC /ResetToDefaults stores.
            var defaults = (SetEC)new ConsoleManager(new[] { "/Action=SetEC", "/ResetToDefaults" }).Process();
            // The default position is checked with GPSChanged set, as the bad one was, and must
            // break no rule.
            defaults.GPSChanged = true;
            Assert.False(validate(defaults).HasBrokenRules);
        }

        [Fact]
        public void RecursOnKnownDatesWeeklyAndDaily()
        {
            var calculator = new RecurrenceCalculator(new DateTime(2024, 1, 1), true);

            // Every second week on Monday and Wednesday from Monday the 1st gives the 1st and 3rd,
            // skips the week of the 8th, then gives the 15th, 17th, 29th and 31st.
            calculator.Weekly(new DateTime(2024, 1, 31), DaysToRecurrceOn.Monday | DaysToRecurrceOn.Wednesday, 2);
            Assert.Equal(new[] { 1, 3, 15, 17, 29, 31 }, calculator.RecurringDates.Select(d => d.Day));
            Assert.Equal(new DateTime(2024, 1, 31), calculator.LastDate);

            // The new recurrence replaces the weekly dates instead of adding to them: three days,
            // two apart, from the 1st give the 1st, 3rd and 5th.
            calculator.Daily(3, 2);
            Assert.Equal(new[] { 1, 3, 5 }, calculator.RecurringDates.Select(d => d.Day));
            Assert.Equal(new DateTime(2024, 1, 5), calculator.LastDate);
        }
    }
}
