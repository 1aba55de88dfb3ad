/*
 * Runs ValidationBase subclasses and checks their RulesBroken lists. It also round-trips an
 * exception carrying broken rules through Serialize and Deserialize, as a reply over the socket
 * would be.
 */
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Rules;
using DRASANEX.CrossCutter.Validation;
using Xunit;

namespace DRASANEX.CrossCutter.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// Validate must run before RulesBroken is read, since that list holds only the rules found
        /// by that call.
        /// </summary>
        private static ListOfBrokenRules validate(ValidationBase validation)
        {
            validation.Validate();
            return validation.RulesBroken;
        }

        [Fact]
        public void RejectsDurationsAndPositionsNotInTheStoredForm()
        {
            // "1:30" lacks the days-space-hours:minutes:seconds form that "00 01:30:00" has. The
            // broken rule is named after the second constructor argument.
            var badDuration = validate(new ValidationTimeSpan("1:30", "Irrigation"));
            Assert.True(badDuration.HasBrokenRules);
            Assert.Equal("Irrigation", badDuration.BrokenRules[0].RuleBroken);
            Assert.False(validate(new ValidationTimeSpan("00 01:30:00", "Irrigation")).HasBrokenRules);

            // Braces are rejected. So is a latitude of -133.8, which lies outside ±90. A plain
            // "latitude, longitude" pair passes.
            Assert.True(validate(new ValidationLatitueLongitude("{-33.859592, 151.211658}")).HasBrokenRules);
            Assert.True(validate(new ValidationLatitueLongitude("-133.8, 151.2")).HasBrokenRules);
            Assert.False(validate(new ValidationLatitueLongitude("-33.8694654, 151.2100445")).HasBrokenRules);
        }

        [Fact]
        public void KeepsTheBrokenRulesWhenTheExceptionCrossesTheSocket()
        {
            var rules = new ListOfBrokenRules();
            // Add takes the rule, the message and the hint on fixing it, in that order. The hint
            // is checked after the round trip.
            rules.Add("Neuron ID", "'X' is not a neuron ID.", "Enter 12 hexadecimal digits.");

            // The copy must keep the exception type in its message and the full list of broken
            // rules.
            var copy = new EABrokenRuleException(rules).Serialize().Deserialize<EABrokenRuleException>();

            Assert.Contains("EABrokenRuleException", copy.Message);
            Assert.Equal("Enter 12 hexadecimal digits.", copy.RulesBroken.BrokenRules[0].HowToFix);
        }
    }
}
