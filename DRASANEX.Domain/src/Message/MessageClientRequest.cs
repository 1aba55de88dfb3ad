/*
 * Holds where a client connects. Address and port default to the configured service settings, and
 * the reconnect interval defaults to 5000 ms, which is five seconds. A caller may override each
 * one after construction.
 */
using System;
using DRASANEX.CrossCutter;

namespace DRASANEX.Domain.Message
{
    [Serializable]
    public class MessageClientRequest
    {
        public MessageClientRequest()
        {
            this.IpAddress = EAAppSettings.ServiceAddress;
            this.Port = EAAppSettings.ServicePort;
            this.HostReconnectIntervalMilliseconds = 5000;
        }

        public string IpAddress { get; set; }
        public int Port { get; set; }

        /// <summary>
        /// 1000 = 1 second
        /// </summary>
        public int HostReconnectIntervalMilliseconds { get; set; }
    }
}
