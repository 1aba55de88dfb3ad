namespace DRASANEX.CrossCutter.Validation
{
    using System.Globalization;

    /// <summary>
    /// Checks that a value is a whole number.
    /// </summary>
    public class IntegerValidation : ValidationBase
    {
        private readonly string _value;

        /// <summary>
        /// Creates the check of a value.
        /// </summary>
        public IntegerValidation(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Adds a broken rule when the value is not a whole number.
        /// </summary>
        public override void Validate()
        {
            int number;
            if (!int.TryParse(_value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                RulesBroken.Add("Whole number", string.Format("'{0}' is not a whole number.", _value), "Enter a whole number, e.g. 10.");
            }
        }
    }
}
