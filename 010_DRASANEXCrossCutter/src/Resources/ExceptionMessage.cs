namespace DRASANEX.CrossCutter.Resources
{
    /// <summary>
    /// Texts of the error messages; {0}, {1}... are filled by the caller.
    /// </summary>
    public static class ExceptionMessage
    {
        /// <summary>
        /// A method was given no response object to fill.
        /// </summary>
        public const string EX_0010 = "The response object was not supplied (null).";

        /// <summary>
        /// {0}: the neuron id.
        /// </summary>
        public const string NeuronIDNotFound = "Neuron ID '{0}' was not found.";

        /// <summary>
        /// No neuron id was given.
        /// </summary>
        public const string NeuronIDRequired = "A neuron ID is required.";

        /// <summary>
        /// {0}: the neuron id, {1}: the port.
        /// </summary>
        public const string PortUsageNotSet = "The use of port {1} of neuron ID '{0}' has not been set.";

        /// <summary>
        /// The search range is empty.
        /// </summary>
        public const string RangeIpAddressStartGreaterThanEnd = "The starting IP address must be lower than the ending IP address.";

        /// <summary>
        /// The device server's address is not set.
        /// </summary>
        public const string SmartServerIpAddressMissing = "The smart server IP address has not been set.";

        /// <summary>
        /// {0}: the URL, {1}: the error.
        /// </summary>
        public const string WebException001 = "Could not reach '{0}': {1}";
    }
}
