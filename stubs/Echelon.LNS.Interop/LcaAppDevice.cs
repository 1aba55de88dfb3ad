// Stands in for the LonWorks network services server's COM interop (Echelon.LNS.Interop), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Echelon.LNS.Interop
{
    /// <summary>
    /// The devices of a subsystem (or of a template), by name; indexes count from 1.
    /// </summary>
    [Serializable]
    public class LcaAppDevices : IEnumerable
    {
        private readonly LcaSystem _system;

        internal LcaAppDevices(LcaSystem system, List<LcaAppDevice> items)
        {
            _system = system;
            Items = items;
        }

        internal List<LcaAppDevice> Items { get; private set; }

        public int Count
        {
            get { return Items.Count; }
        }

        public LcaAppDevice this[int index]
        {
            get { return Items[index - 1]; }
        }

        public LcaAppDevice this[string name]
        {
            get { return Lookup.ByName(Items, d => d.Name, name, "Device"); }
        }

        public LcaAppDevice get__Item(int index)
        {
            return this[index];
        }

        public LcaAppDevice ItemByNeuronId(string neuronId)
        {
            return Lookup.ByName(Items, d => d.NeuronId, neuronId, "Device with neuron ID");
        }

        /// <summary>
        /// Adds a device of the template, with the template's network variables at their fresh values
        /// and the next free node ID of subnet 1; <paramref name="channel"/> and
        /// <paramref name="options"/> are not used.
        /// </summary>
        public LcaAppDevice Add(string name, LcaDeviceTemplate template, object channel, object options)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            if (Items.Any(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException(string.Format("Device '{0}' already exists.", name));
            }

            var device = new LcaAppDevice(_system, name, template);
            Items.Add(device);
            _system.Changed(null);
            return device;
        }

        public void Remove(string name)
        {
            Items.Remove(this[name]);
            _system.Changed(null);
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    /// <summary>
    /// A device on the network and its network variables, which hold what was last written to them.
    /// </summary>
    [Serializable]
    public class LcaAppDevice
    {
        private readonly LcaSystem _system;

        private readonly string _programId;

        private string _neuronId;

        private string _appImagePath;

        private short _state;

        private short _priority;

        private LcaNetworkVariables _networkVariables;

        internal LcaAppDevice(LcaSystem system, string name, LcaDeviceTemplate template)
        {
            _system = system;
            Name = name;
            Template = template;
            Handle = system.NextHandle();
            SubnetId = 1;
            NodeId = Enumerable.Range(1, 127).First(node => !system.InstalledDevices().Any(d => d.SubnetId == SubnetId && d.NodeId == node));
            _networkVariables = new LcaNetworkVariables(this, null);
        }

        /// <summary>
        /// A device found by discovery, named by its neuron ID, as <paramref name="found"/> is.
        /// </summary>
        internal LcaAppDevice(LcaSystem system, LcaAppDevice found)
        {
            _system = system;
            Name = found.NeuronId;
            Handle = system.NextHandle();
            _neuronId = found.NeuronId;
            _programId = found.ProgramId;
            _state = found.State;
            HasBeenCommissioned = found.HasBeenCommissioned;
            _networkVariables = new LcaNetworkVariables(this, null);
        }

        internal LcaDeviceTemplate Template { get; private set; }

        public string Name { get; private set; }

        public int Handle { get; private set; }

        public int SubnetId { get; private set; }

        public int NodeId { get; private set; }

        public bool HasBeenCommissioned { get; private set; }

        /// <summary>
        /// The program ID of the device's template, or the one it was found with.
        /// </summary>
        public string ProgramId
        {
            get { return Template != null ? Template.ProgramId : _programId; }
        }

        public string NeuronId
        {
            get { return _neuronId; }
            set { _neuronId = value; _system.Changed(null); }
        }

        public string AppImagePath
        {
            get { return _appImagePath; }
            set { _appImagePath = value; _system.Changed(null); }
        }

        public short State
        {
            get { return _state; }
            set { _state = value; _system.Changed(null); }
        }

        public short Priority
        {
            get { return _priority; }
            set { _priority = value; _system.Changed(null); }
        }

        public LcaInterface Interface
        {
            get { return new LcaInterface(_networkVariables); }
        }

        public void CommissionEx(int flags)
        {
            if (string.IsNullOrEmpty(_neuronId))
            {
                throw new InvalidOperationException(string.Format("Device '{0}' has no neuron ID to be commissioned by.", Name));
            }

            bool wasCommissioned = HasBeenCommissioned;
            HasBeenCommissioned = true;
            _system.Changed(() => HasBeenCommissioned = wasCommissioned);
        }

        public void DeCommission()
        {
            HasBeenCommissioned = false;
            _state = 0;
            _system.Changed(null);
        }

        /// <summary>
        /// Loads the application image: the device starts again from its fresh values and waits to be
        /// commissioned.
        /// </summary>
        public void LoadEx(int options)
        {
            _networkVariables.Reset();
            HasBeenCommissioned = false;
            _state = 0;
            _system.Changed(null);
        }

        /// <summary>
        /// Restarts the device, which brings its network variables back to their fresh values.
        /// </summary>
        public void Reset()
        {
            _networkVariables.Reset();
            _system.Changed(null);
        }

        /// <summary>
        /// Brings the network variables in line with the template, keeping the values of those it still has.
        /// </summary>
        public void ResyncToTemplate(int options)
        {
            _networkVariables = new LcaNetworkVariables(this, _networkVariables);
            _system.Changed(null);
        }

        /// <summary>
        /// Moves the device to the template of the same name in <paramref name="deviceTemplates"/>.
        /// </summary>
        /// <returns>0, as the upgrade succeeded.</returns>
        public int Upgrade(LcaDeviceTemplates deviceTemplates, int options)
        {
            LcaDeviceTemplate previousTemplate = Template;
            LcaNetworkVariables previousVariables = _networkVariables;

            Template = deviceTemplates[Template.Name];
            _networkVariables = new LcaNetworkVariables(this, previousVariables);
            _system.Changed(() =>
            {
                Template = previousTemplate;
                _networkVariables = previousVariables;
            });
            return 0;
        }

        internal void Written()
        {
            _system.Changed(null);
        }
    }

    public class LcaInterface
    {
        internal LcaInterface(LcaNetworkVariables networkVariables)
        {
            NetworkVariables = networkVariables;
        }

        public LcaNetworkVariables NetworkVariables { get; private set; }
    }

    /// <summary>
    /// The network variables of a device, in the template's order; indexes count from 1.
    /// </summary>
    [Serializable]
    public class LcaNetworkVariables
    {
        private readonly List<LcaNetworkVariable> _networkVariables;

        /// <summary>
        /// The template's network variables of <paramref name="device"/>, with the values they have in
        /// <paramref name="previous"/>, else their fresh values.
        /// </summary>
        internal LcaNetworkVariables(LcaAppDevice device, LcaNetworkVariables previous)
        {
            IEnumerable<KeyValuePair<string, string>> definitions = device.Template != null
                ? device.Template.NetworkVariables
                : Enumerable.Empty<KeyValuePair<string, string>>();

            _networkVariables = definitions.Select(d =>
            {
                LcaNetworkVariable kept = previous == null ? null : previous._networkVariables.FirstOrDefault(v => v.Name == d.Key);
                return new LcaNetworkVariable(device, d.Key, d.Value, kept != null ? kept.Value : d.Value);
            }).ToList();
        }

        public int Count
        {
            get { return _networkVariables.Count; }
        }

        public LcaNetworkVariable this[int index]
        {
            get { return _networkVariables[index - 1]; }
        }

        public LcaNetworkVariable ItemByProgrammaticName(string name)
        {
            return Lookup.ByName(_networkVariables, v => v.Name, name, "Network variable");
        }

        internal void Reset()
        {
            foreach (LcaNetworkVariable networkVariable in _networkVariables)
            {
                networkVariable.Value = networkVariable.FreshValue;
            }
        }

        /// <summary>
        /// The value of <paramref name="networkVariable"/> as read now. A port's status ("PortAStatus" of
        /// "PortA") holds as its fourth value the seconds left of the run time last written to the port
        /// turned on ("EA_Activity_On" first, the run time fifth), counting down as the switch does.
        /// </summary>
        internal string ReadValue(LcaNetworkVariable networkVariable)
        {
            LcaNetworkVariable port = PortOf(networkVariable, "Status");
            string[] statusValues = networkVariable.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int remaining = port == null ? -1 : Remaining(port);
            if (remaining < 0 || statusValues.Length < 4)
            {
                return networkVariable.Value;
            }

            statusValues[3] = remaining.ToString();
            return string.Join(" ", statusValues);
        }

        /// <summary>
        /// A time adjustment written to a running port ("PortATimeAdj" of "PortA": the seconds, then
        /// EA_TimeAdj_Add or EA_TimeAdj_Subtract) adds those seconds to the time left, or takes them off
        /// it down to zero, as the switch does.
        /// </summary>
        internal void Written(LcaNetworkVariable networkVariable)
        {
            LcaNetworkVariable port = PortOf(networkVariable, "TimeAdj");
            string[] values = networkVariable.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int remaining = port == null ? -1 : Remaining(port);
            double seconds;
            if (remaining < 0 || values.Length < 2
                || !double.TryParse(values[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
            {
                return;
            }

            port.Adjustment += values[1] == "EA_TimeAdj_Subtract" ? -Math.Min(seconds, remaining) : seconds;
        }

        private LcaNetworkVariable PortOf(LcaNetworkVariable networkVariable, string suffix)
        {
            string portName = networkVariable.Name.EndsWith(suffix)
                ? networkVariable.Name.Substring(0, networkVariable.Name.Length - suffix.Length)
                : null;
            return _networkVariables.FirstOrDefault(v => v.Name == portName);
        }

        /// <summary>
        /// The seconds left of the port's run time with its adjustments, or -1 when the port was not turned on.
        /// </summary>
        private static int Remaining(LcaNetworkVariable port)
        {
            string[] portValues = port.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double runTime;
            if (portValues.Length < 5 || portValues[0] != "EA_Activity_On"
                || !double.TryParse(portValues[4], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out runTime))
            {
                return -1;
            }

            return Math.Max(0, (int)(runTime + port.Adjustment - (DateTime.UtcNow - port.WrittenOn).TotalSeconds));
        }
    }

    [Serializable]
    public class LcaNetworkVariable
    {
        private readonly LcaAppDevice _device;

        internal LcaNetworkVariable(LcaAppDevice device, string name, string freshValue, string value)
        {
            _device = device;
            Name = name;
            FreshValue = freshValue;
            Value = value;
        }

        public string Name { get; private set; }

        internal string FreshValue { get; private set; }

        internal string Value { get; set; }

        /// <summary>
        /// When the value was last written (UTC).
        /// </summary>
        internal DateTime WrittenOn { get; private set; }

        /// <summary>
        /// The seconds added to (or taken off) the run time written last, by time adjustments.
        /// </summary>
        internal double Adjustment { get; set; }

        /// <summary>
        /// A data point holding the variable's value as read now.
        /// </summary>
        public LcaDataPoint GetDataPoint(int options)
        {
            return new LcaDataPoint(this);
        }

        /// <summary>
        /// The value as read now (see <see cref="LcaNetworkVariables.ReadValue"/>).
        /// </summary>
        internal string ReadValue()
        {
            return _device.Interface.NetworkVariables.ReadValue(this);
        }

        internal void Write(string value)
        {
            Value = value;
            WrittenOn = DateTime.UtcNow;
            Adjustment = 0;
            _device.Interface.NetworkVariables.Written(this);
            _device.Written();
        }
    }

    /// <summary>
    /// A network variable's value as read when the data point was taken. With AutoWrite (the default)
    /// a value set is written to the variable at once, else by Write().
    /// </summary>
    public class LcaDataPoint
    {
        private readonly LcaNetworkVariable _networkVariable;

        private string _formattedValue;

        internal LcaDataPoint(LcaNetworkVariable networkVariable)
        {
            _networkVariable = networkVariable;
            _formattedValue = networkVariable.ReadValue();
            AutoWrite = true;
        }

        public bool AutoWrite { get; set; }

        public string FormattedValue
        {
            get { return _formattedValue; }
            set
            {
                _formattedValue = value;
                if (AutoWrite)
                {
                    Write();
                }
            }
        }

        public void Write()
        {
            _networkVariable.Write(_formattedValue);
        }
    }
}
