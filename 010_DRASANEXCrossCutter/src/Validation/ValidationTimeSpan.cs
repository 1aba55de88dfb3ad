namespace DRASANEX.CrossCutter.Validation
{
    using System;
    using DRASANEX.CrossCutter.Helper;

    /// <summary>
    /// Checks that a value is a duration as the devices take it, "d hh:mm:ss", e.g. "0 01:30:00".
    /// </summary>
    public class ValidationTimeSpan : ValidationBase
    {
        private readonly string _value;
        private readonly string _fieldName;

        /// <summary>
        /// Creates the check of a field's value.
        /// </summary>
        public ValidationTimeSpan(string value, string fieldName)
        {
            _value = value;
            _fieldName = fieldName;
        }

        /// <summary>
        /// Adds a broken rule when the value is not "d hh:mm:ss".
        /// </summary>
        public override void Validate()
        {
            TimeSpan timeSpan;
            if (string.IsNullOrWhiteSpace(_value) || _value.Trim().IndexOf(' ') < 1 || !DateTimeHelper.TryConvertToTimeSpan(_value, out timeSpan))
            {
                RulesBroken.Add(_fieldName, string.Format("'{0}' is not a duration.", _value), "Enter the duration as DD HH:MM:SS, e.g. 00 01:30:00.");
            }
        }
    }
}
