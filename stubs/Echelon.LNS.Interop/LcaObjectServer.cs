// Stands in for the LonWorks network services server's COM interop (Echelon.LNS.Interop), written from the project's callers.
using System.Collections.Generic;

namespace Echelon.LNS.Interop
{
    /// <summary>
    /// The network server. Every object server of a process reaches the same server, so they share
    /// one list of registered networks; a network not in it is added back from its folder by
    /// <see cref="LcaNetworks.Add"/>.
    /// </summary>
    public class LcaObjectServer
    {
        internal static readonly LcaNetworks RegisteredNetworks = new LcaNetworks();

        private readonly LcaNetworkInterfaces _networkInterfaces = new LcaNetworkInterfaces();

        public bool IsOpen { get; private set; }

        public bool RemoteFlag { get; set; }

        public short Flags { get; set; }

        public LcaNetworkInterface ActiveRemoteNI { get; set; }

        public LcaNetworkInterfaces NetworkInterfaces
        {
            get { return _networkInterfaces; }
        }

        public LcaNetworks Networks
        {
            get { return RegisteredNetworks; }
        }

        public void Open()
        {
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }
    }

    /// <summary>
    /// The network interfaces of this machine: one, named LON1.
    /// </summary>
    public class LcaNetworkInterfaces
    {
        private readonly List<LcaNetworkInterface> _interfaces = new List<LcaNetworkInterface> { new LcaNetworkInterface("LON1") };

        public int Count
        {
            get { return _interfaces.Count; }
        }

        public LcaNetworkInterface this[int index]
        {
            get { return _interfaces[index - 1]; }
        }

        public LcaNetworkInterface this[string name]
        {
            get { return Lookup.ByName(_interfaces, i => i.Name, name, "Network interface"); }
        }
    }

    public class LcaNetworkInterface
    {
        internal LcaNetworkInterface(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
