namespace DRASANEX.CrossCutter.Helper
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Conversions of the text values kept in the data files and read from the devices.
    /// Number conversions give zero for text that is not a number.
    /// </summary>
    public static class ConversionHelpers
    {
        /// <summary>
        /// Converts text to an int; a decimal number is cut to its whole part.
        /// </summary>
        public static int ConvertToInt(this string value)
        {
            int result;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }

            return (int)ConvertToDouble(value);
        }

        /// <summary>
        /// Converts text to a ushort; a decimal number is cut to its whole part.
        /// </summary>
        public static ushort ConvertToUShort(this string value)
        {
            var number = ConvertToDouble(value);
            return number < ushort.MinValue || number > ushort.MaxValue ? (ushort)0 : (ushort)number;
        }

        /// <summary>
        /// Converts text to a double.
        /// </summary>
        public static double ConvertToDouble(this string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// Converts text to a decimal.
        /// </summary>
        public static decimal ConvertToDecimal(this string value)
        {
            decimal result;
            return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0M;
        }

        /// <summary>
        /// Converts an enum name or number (any case) to the enum; other text gives the enum's default value.
        /// </summary>
        public static T ParseEnum<T>(this string value) where T : struct
        {
            T result;
            if (string.IsNullOrWhiteSpace(value) || !Enum.TryParse(value.Trim(), true, out result))
            {
                return default(T);
            }

            return result;
        }

        /// <summary>
        /// True while the switch runs: the turn off time (UTC ticks as text) is still to come.
        /// </summary>
        public static bool IsSwitchActive(this string runTimeTurnOff)
        {
            long ticks;
            return long.TryParse(runTimeTurnOff, out ticks) && ticks > DateTime.UtcNow.Ticks;
        }

        /// <summary>
        /// Time left from now until the end time, zero once the end time has passed.
        /// </summary>
        public static TimeSpan RunTimeRemaining(DateTime now, DateTime endTime)
        {
            return endTime > now ? endTime.Subtract(now) : TimeSpan.Zero;
        }
    }
}
