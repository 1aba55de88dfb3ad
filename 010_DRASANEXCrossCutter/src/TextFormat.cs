namespace DRASANEX.CrossCutter
{
    using System;

    /// <summary>
    /// Builds the text of log lines and exception messages from a format string and its arguments.
    /// </summary>
    internal static class TextFormat
    {
        /// <summary>
        /// With no arguments the message is returned as it is (braces and all); a format string that
        /// does not match its arguments gives the message followed by the arguments.
        /// </summary>
        internal static string Format(string message, object[] args)
        {
            if (message == null)
            {
                message = string.Empty;
            }

            if (args == null || args.Length == 0)
            {
                return message;
            }

            try
            {
                return string.Format(message, args);
            }
            catch (FormatException)
            {
                return message + " " + string.Join(", ", args);
            }
        }
    }
}
