// Stands in for the LonWorks network services server's COM interop (Echelon.LNS.Interop), written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Echelon.LNS.Interop
{
    /// <summary>
    /// The networks registered with the server, by name; indexes count from 1.
    /// </summary>
    public class LcaNetworks
    {
        private readonly List<LcaNetwork> _networks = new List<LcaNetwork>();

        internal IEnumerable<LcaNetwork> Items
        {
            get { return _networks; }
        }

        public int Count
        {
            get { return _networks.Count; }
        }

        public LcaNetwork this[int index]
        {
            get { return _networks[index - 1]; }
        }

        public LcaNetwork this[string name]
        {
            get { return Lookup.ByName(_networks, n => n.Name, name, "Network"); }
        }

        /// <summary>
        /// Registers a network whose database lives in <paramref name="databasePath"/>: a new, empty one
        /// when <paramref name="createDatabase"/> is set, else the one already in that folder.
        /// </summary>
        public LcaNetwork Add(string name, string databasePath, bool createDatabase)
        {
            if (_networks.Any(n => string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException(string.Format("Network '{0}' is already registered.", name));
            }

            LcaNetwork network = createDatabase ? LcaNetwork.Create(name, databasePath) : LcaNetwork.Load(name, databasePath);
            _networks.Add(network);
            return network;
        }

        /// <summary>
        /// Unregisters the network and deletes its database file; the folder stays.
        /// </summary>
        public void Remove(string name)
        {
            LcaNetwork network = this[name];
            _networks.Remove(network);
            network.Delete();
        }
    }

    /// <summary>
    /// A network and its database: every change is written at once to Network.dat in its folder, so
    /// that the network can be added back in a later run.
    /// </summary>
    [Serializable]
    public class LcaNetwork
    {
        private const string DatabaseFileName = "Network.dat";

        [NonSerialized]
        private bool _isOpen;

        private readonly LcaSystems _systems;

        private LcaNetwork(string name, string databasePath)
        {
            Name = name;
            DatabasePath = databasePath;
            _systems = new LcaSystems(new LcaSystem(this));
        }

        public string Name { get; private set; }

        public string DatabasePath { get; private set; }

        public bool IsOpen
        {
            get { return _isOpen; }
        }

        public LcaSystems Systems
        {
            get { return _systems; }
        }

        public void Open()
        {
            _isOpen = true;
        }

        public void Close()
        {
            foreach (LcaSystem system in _systems.Items)
            {
                system.Close();
            }
            _isOpen = false;
        }

        internal static LcaNetwork Create(string name, string databasePath)
        {
            if (File.Exists(Path.Combine(databasePath, DatabaseFileName)))
            {
                throw new IOException(string.Format("A network database already exists in '{0}'.", databasePath));
            }

            Directory.CreateDirectory(databasePath);
            var network = new LcaNetwork(name, databasePath);
            network.Save();
            return network;
        }

        internal static LcaNetwork Load(string name, string databasePath)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(databasePath, DatabaseFileName)))
            {
                var network = (LcaNetwork)new BinaryFormatter().Deserialize(stream);
                network.Name = name;
                network.DatabasePath = databasePath;
                return network;
            }
        }

        internal void Save()
        {
            lock (this)
            {
                using (FileStream stream = File.Create(Path.Combine(DatabasePath, DatabaseFileName)))
                {
                    new BinaryFormatter().Serialize(stream, this);
                }
            }
        }

        internal void Delete()
        {
            File.Delete(Path.Combine(DatabasePath, DatabaseFileName));
        }
    }

    /// <summary>
    /// The systems of a network: the one default system, at index 1.
    /// </summary>
    [Serializable]
    public class LcaSystems
    {
        private readonly List<LcaSystem> _systems;

        internal LcaSystems(LcaSystem system)
        {
            _systems = new List<LcaSystem> { system };
        }

        internal IEnumerable<LcaSystem> Items
        {
            get { return _systems; }
        }

        public int Count
        {
            get { return _systems.Count; }
        }

        public LcaSystem this[int index]
        {
            get { return _systems[index - 1]; }
        }
    }

    /// <summary>
    /// A network's system: its subsystems of devices, its device templates and its transactions.
    /// It starts with the two subsystems that device discovery fills.
    /// </summary>
    [Serializable]
    public class LcaSystem
    {
        private const string DiscoveredInstalled = "Discovered.Installed";
        private const string DiscoveredUninstalled = "Discovered.Uninstalled";

        private readonly LcaNetwork _network;

        private readonly LcaSubsystems _subsystems;

        private readonly LcaTemplateLibrary _templateLibrary;

        private readonly LcaNetworkServiceDevice _networkServiceDevice = new LcaNetworkServiceDevice();

        private int _lastHandle;

        [NonSerialized]
        private bool _isOpen;

        /// <summary>
        /// How to undo each change made since StartTransaction; null outside a transaction.
        /// </summary>
        [NonSerialized]
        private List<Action> _transactionUndo;

        internal LcaSystem(LcaNetwork network)
        {
            _network = network;
            _subsystems = new LcaSubsystems(this);
            _subsystems.Create(DiscoveredInstalled, true);
            _subsystems.Create(DiscoveredUninstalled, true);
            _templateLibrary = new LcaTemplateLibrary(this);
            DomainId = new Random().Next(0x100).ToString("X2");
        }

        public bool IsOpen
        {
            get { return _isOpen; }
        }

        public short MgmtMode { get; set; }

        public string DomainId { get; private set; }

        public int InstallOptions { get; set; }

        public LcaNetworkServiceDevice NetworkServiceDevice
        {
            get { return _networkServiceDevice; }
        }

        public LcaSubsystems Subsystems
        {
            get { return _subsystems; }
        }

        public LcaTemplateLibrary TemplateLibrary
        {
            get { return _templateLibrary; }
        }

        public void Open()
        {
            _isOpen = true;
        }

        public void Close()
        {
            _isOpen = false;
        }

        public void StartTransaction()
        {
            if (_transactionUndo != null)
            {
                throw new InvalidOperationException("A transaction is already in progress.");
            }
            _transactionUndo = new List<Action>();
        }

        public void CommitTransaction()
        {
            _transactionUndo = null;
        }

        /// <summary>
        /// Undoes, newest first, the commissioning and upgrades made since StartTransaction.
        /// </summary>
        public void CancelTransaction()
        {
            if (_transactionUndo == null)
            {
                return;
            }

            List<Action> undo = _transactionUndo;
            _transactionUndo = null;
            for (int index = undo.Count - 1; index >= 0; index--)
            {
                undo[index]();
            }
            _network.Save();
        }

        /// <summary>
        /// Finds the devices on the network: every device installed in any registered network. Those
        /// installed in this system go to "Discovered.Installed"; the others are added to
        /// "Discovered.Uninstalled" as found, named by their neuron ID. Discovery is over when this
        /// returns, and covers every domain, so <paramref name="wait"/> and <paramref name="domain"/>
        /// are not used.
        /// </summary>
        /// <returns>The number of devices found.</returns>
        public short DiscoverDevices(bool wait, string domain)
        {
            LcaAppDevices installed = _subsystems[DiscoveredInstalled].AppDevices;
            LcaAppDevices uninstalled = _subsystems[DiscoveredUninstalled].AppDevices;
            installed.Items.Clear();
            uninstalled.Items.Clear();

            var found = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (LcaAppDevice device in LcaObjectServer.RegisteredNetworks.Items.SelectMany(n => n.Systems.Items).SelectMany(s => s.InstalledDevices()))
            {
                if (string.IsNullOrEmpty(device.NeuronId) || !found.Add(device.NeuronId))
                {
                    continue;
                }

                LcaAppDevice own = InstalledDevices().FirstOrDefault(d => string.Equals(d.NeuronId, device.NeuronId, StringComparison.OrdinalIgnoreCase));
                if (own != null)
                {
                    installed.Items.Add(own);
                }
                else
                {
                    uninstalled.Items.Add(new LcaAppDevice(this, device));
                }
            }

            Changed(null);
            return (short)found.Count;
        }

        /// <summary>
        /// The devices added to the subsystems other than the discovered ones.
        /// </summary>
        internal IEnumerable<LcaAppDevice> InstalledDevices()
        {
            return _subsystems.Items.Where(s => !s.Discovered).SelectMany(s => s.AppDevices.Items);
        }

        internal int NextHandle()
        {
            return ++_lastHandle;
        }

        /// <summary>
        /// Writes the network's database after a change; in a transaction, <paramref name="undo"/> is
        /// kept for CancelTransaction.
        /// </summary>
        internal void Changed(Action undo)
        {
            if (_transactionUndo != null && undo != null)
            {
                _transactionUndo.Add(undo);
            }
            _network.Save();
        }
    }

    [Serializable]
    public class LcaNetworkServiceDevice
    {
        [field: NonSerialized]
        public LcaNetworkInterface NetworkInterface { get; set; }
    }

    /// <summary>
    /// The subsystems of a system, by name; indexes count from 1.
    /// </summary>
    [Serializable]
    public class LcaSubsystems
    {
        private readonly LcaSystem _system;

        private readonly List<LcaSubsystem> _subsystems = new List<LcaSubsystem>();

        internal LcaSubsystems(LcaSystem system)
        {
            _system = system;
        }

        internal IEnumerable<LcaSubsystem> Items
        {
            get { return _subsystems; }
        }

        public int Count
        {
            get { return _subsystems.Count; }
        }

        public LcaSubsystem this[int index]
        {
            get { return _subsystems[index - 1]; }
        }

        public LcaSubsystem this[string name]
        {
            get { return Lookup.ByName(_subsystems, s => s.Name, name, "Subsystem"); }
        }

        public LcaSubsystem Add(string name)
        {
            LcaSubsystem subsystem = Create(name, false);
            _system.Changed(null);
            return subsystem;
        }

        internal LcaSubsystem Create(string name, bool discovered)
        {
            if (_subsystems.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException(string.Format("Subsystem '{0}' already exists.", name));
            }

            var subsystem = new LcaSubsystem(_system, name, discovered);
            _subsystems.Add(subsystem);
            return subsystem;
        }
    }

    [Serializable]
    public class LcaSubsystem
    {
        private readonly LcaAppDevices _appDevices;

        internal LcaSubsystem(LcaSystem system, string name, bool discovered)
        {
            Name = name;
            Discovered = discovered;
            _appDevices = new LcaAppDevices(system, new List<LcaAppDevice>());
        }

        public string Name { get; private set; }

        /// <summary>
        /// Whether device discovery fills this subsystem.
        /// </summary>
        internal bool Discovered { get; private set; }

        public LcaAppDevices AppDevices
        {
            get { return _appDevices; }
        }
    }
}
