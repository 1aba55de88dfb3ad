namespace DRASANEX.CrossCutter.Helper
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Text formats shared by the website, the service and the data files.
    /// </summary>
    public static class FormatingHelper
    {
        /// <summary>
        /// File extension of the data files.
        /// </summary>
        private const string JsonExtension = ".jsn";

        /// <summary>
        /// The key of a switch port, "neuronId_portId", e.g. ("0503B6947400", "1") gives "0503B6947400_1".
        /// </summary>
        public static string BuildNeuronIdPortId(string neuronId, string portId)
        {
            return string.Format("{0}_{1}", neuronId, portId);
        }

        /// <summary>
        /// Adds the data file extension ".jsn" to a file name that lacks it.
        /// </summary>
        public static string CheckIfFileNameHasJsonExtension(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName) || fileName.EndsWith(JsonExtension, StringComparison.OrdinalIgnoreCase))
            {
                return fileName;
            }

            return fileName + JsonExtension;
        }

        /// <summary>
        /// The text, or an empty string for null.
        /// </summary>
        public static string CheckIsNull(string value)
        {
            return value ?? string.Empty;
        }

        /// <summary>
        /// "When it last went on" and "for how long", e.g. "05-Jun-2016 14:05:50 for 1 hour, 30 minutes";
        /// empty when it never ran.
        /// </summary>
        public static string LastOnRunForFormat(string lastOn, string runFor)
        {
            if (string.IsNullOrWhiteSpace(lastOn))
            {
                return string.Empty;
            }

            return string.Format("{0} for {1}", lastOn, runFor);
        }

        /// <summary>
        /// A switch value as the device shows it, "value state", e.g. ("100", "1") gives "100.0 1".
        /// </summary>
        public static string SmartSeverSnvtSwitch(string value, string state)
        {
            return string.Format("{0} {1}", value.ConvertToDecimal().ToString("#0.0", CultureInfo.InvariantCulture), state.ConvertToInt());
        }
    }
}
