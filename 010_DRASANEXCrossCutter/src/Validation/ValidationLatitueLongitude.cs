namespace DRASANEX.CrossCutter.Validation
{
    using System.Globalization;

    /// <summary>
    /// Checks a GPS position given as "latitude, longitude" in decimal degrees, e.g. "-33.8694654, 151.2100445".
    /// </summary>
    public class ValidationLatitueLongitude : ValidationBase
    {
        private readonly string _value;

        /// <summary>
        /// Creates the check of a position.
        /// </summary>
        public ValidationLatitueLongitude(string latitudeLongitude)
        {
            _value = latitudeLongitude;
        }

        /// <summary>
        /// Adds a broken rule unless the value is two numbers joined by a comma, the latitude from
        /// -90 to 90 and the longitude from -180 to 180.
        /// </summary>
        public override void Validate()
        {
            var parts = (_value ?? string.Empty).Split(',');
            double latitude = 0;
            double longitude = 0;
            var isNumbers = parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude);

            if (!isNumbers || latitude < -90 || latitude > 90 || longitude < -180 || longitude > 180)
            {
                RulesBroken.Add("GPS", string.Format("'{0}' is not a latitude and longitude.", _value), "Enter latitude, longitude in decimal degrees, e.g. -33.8694654, 151.2100445.");
            }
        }
    }
}
