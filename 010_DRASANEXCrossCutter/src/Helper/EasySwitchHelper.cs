namespace DRASANEX.CrossCutter.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;

    /// <summary>
    /// Helpers for switch keys, schedule task names and device values.
    /// </summary>
    public static class EasySwitchHelper
    {
        /// <summary>
        /// The select list entry of a switch port: the key is "neuronId_portId" and the value is the
        /// description shown, e.g. "Garden lights (0503B6947400 - Port A)".
        /// </summary>
        public static KeyValuePair<string, string> BuildSelectionKeyDescription(string neuronId, int portId, string description, bool isGroup)
        {
            var key = FormatingHelper.BuildNeuronIdPortId(neuronId, portId.ToString());
            var value = isGroup
                ? string.Format("{0} (Group)", description)
                : string.Format("{0} ({1} - Port {2})", description, neuronId, portId == 0 ? "A" : "B");
            return new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        /// Splits a formatted device value into its space separated fields, e.g. "ON 230 100" gives
        /// three fields; no value gives none.
        /// </summary>
        public static string[] ExtractFormattedValue(string formattedData)
        {
            if (string.IsNullOrWhiteSpace(formattedData))
            {
                return new string[0];
            }

            return formattedData.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Splits a "neuronId_portId" key into the neuron id and the port id (the inverse of
        /// <see cref="FormatingHelper.BuildNeuronIdPortId"/>); a key with no port gives an empty port id.
        /// </summary>
        public static string[] ExtractNeronIdPortId(string neuronIdPortId)
        {
            var parts = (neuronIdPortId ?? string.Empty).Split('_');
            return new[] { parts[0], parts.Length > 1 ? parts[1] : string.Empty };
        }

        /// <summary>
        /// The schedule task id held in a task name "EASW_neuronId_port_guid[_groupGuid]", or the
        /// guid that is the whole text; Guid.Empty when there is none.
        /// </summary>
        public static Guid FindScheduleTaskGuid(this string taskName)
        {
            Guid result;
            var parts = (taskName ?? string.Empty).Split('_');
            if (parts.Length >= 4 && Guid.TryParse(parts[3], out result))
            {
                return result;
            }

            return Guid.TryParse(taskName, out result) ? result : Guid.Empty;
        }

        /// <summary>
        /// The address of the service host: 127.0.0.1 when none is given, else the address or host name.
        /// </summary>
        public static IPAddress GetIpAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address))
            {
                return IPAddress.Loopback;
            }

            IPAddress result;
            if (IPAddress.TryParse(address, out result))
            {
                return result;
            }

            return Dns.GetHostAddresses(address).First(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
        }
    }
}
