namespace DRASANEX.CrossCutter.Validation
{
    using System.Net;

    /// <summary>
    /// Checks that a value is an IPv4 address in dotted form, e.g. 127.0.0.1.
    /// </summary>
    public class IpAddressValidation : ValidationBase
    {
        private readonly string _value;

        /// <summary>
        /// Creates the check of a value.
        /// </summary>
        public IpAddressValidation(string value)
        {
            _value = value;
        }

        /// <summary>
        /// Adds a broken rule when the value is not four numbers 0-255 joined by dots.
        /// </summary>
        public override void Validate()
        {
            IPAddress address;
            if (string.IsNullOrWhiteSpace(_value) || _value.Split('.').Length != 4 || !IPAddress.TryParse(_value, out address))
            {
                RulesBroken.Add("IP address", string.Format("'{0}' is not an IP address.", _value), "Enter four numbers from 0 to 255 joined by dots, e.g. 127.0.0.1.");
            }
        }
    }
}
