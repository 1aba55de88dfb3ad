// Stands in for the LonWorks network services server's COM interop (Echelon.LNS.Interop), written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Echelon.LNS.Interop
{
    [Serializable]
    public class LcaTemplateLibrary
    {
        private readonly LcaDeviceTemplates _deviceTemplates;

        internal LcaTemplateLibrary(LcaSystem system)
        {
            _deviceTemplates = new LcaDeviceTemplates(system);
        }

        public LcaDeviceTemplates DeviceTemplates
        {
            get { return _deviceTemplates; }
        }
    }

    /// <summary>
    /// The device templates of a system, by name; indexes count from 1.
    /// </summary>
    [Serializable]
    public class LcaDeviceTemplates
    {
        private readonly LcaSystem _system;

        private readonly List<LcaDeviceTemplate> _templates = new List<LcaDeviceTemplate>();

        internal LcaDeviceTemplates(LcaSystem system)
        {
            _system = system;
        }

        public int Count
        {
            get { return _templates.Count; }
        }

        public LcaDeviceTemplate this[int index]
        {
            get { return _templates[index - 1]; }
        }

        public LcaDeviceTemplate this[string name]
        {
            get { return Lookup.ByName(_templates, t => t.Name, name, "Device template"); }
        }

        /// <summary>
        /// Adds an empty template; its interface comes from <see cref="LcaDeviceTemplate.Import"/>.
        /// </summary>
        public LcaDeviceTemplate Add(string name, short programType)
        {
            if (_templates.Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException(string.Format("Device template '{0}' already exists.", name));
            }

            var template = new LcaDeviceTemplate(_system, name);
            _templates.Add(template);
            _system.Changed(null);
            return template;
        }

        /// <summary>
        /// Removes a template that no device uses.
        /// </summary>
        public void Remove(string name)
        {
            LcaDeviceTemplate template = this[name];
            if (template.AppDevices.Count > 0)
            {
                throw new InvalidOperationException(string.Format("Device template '{0}' is used by {1} devices.", name, template.AppDevices.Count));
            }

            _templates.Remove(template);
            _system.Changed(null);
        }
    }

    /// <summary>
    /// A device template: the program ID, manufacturer ID and network variables read from a device
    /// interface file.
    /// </summary>
    [Serializable]
    public class LcaDeviceTemplate
    {
        /// <summary>
        /// The lines at the top of an interface file that give its compiled name, build time and program ID.
        /// </summary>
        private const int HeaderLines = 5;

        private readonly LcaSystem _system;

        internal LcaDeviceTemplate(LcaSystem system, string name)
        {
            _system = system;
            Name = name;
            NetworkVariables = new List<KeyValuePair<string, string>>();
        }

        public string Name { get; private set; }

        public string ProgramId { get; private set; }

        public string ManufacturerId { get; private set; }

        /// <summary>
        /// The network variables of a device of this template, in order, each with its value on a
        /// fresh device.
        /// </summary>
        internal List<KeyValuePair<string, string>> NetworkVariables { get; private set; }

        /// <summary>
        /// The installed devices of this template.
        /// </summary>
        public LcaAppDevices AppDevices
        {
            get { return new LcaAppDevices(_system, _system.InstalledDevices().Where(d => d.Template == this).ToList()); }
        }

        /// <summary>
        /// Reads the interface file: after its five header lines, "name=value" lines, blank lines and
        /// lines starting with '#' aside.
        /// The names ProgramId and ManufacturerId give the template's IDs; every other line is a
        /// network variable with its value on a fresh device. A new import replaces the last one.
        /// </summary>
        public void Import(string path)
        {
            var networkVariables = new List<KeyValuePair<string, string>>();
            string programId = null;
            string manufacturerId = null;

            foreach (string line in File.ReadAllLines(path).Skip(HeaderLines).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                int separator = line.IndexOf('=');
                if (separator < 1)
                {
                    throw new FormatException(string.Format("'{0}' has a line that is not 'name=value': {1}", path, line));
                }

                string name = line.Substring(0, separator).Trim();
                string value = line.Substring(separator + 1).Trim();
                if (name == "ProgramId")
                {
                    programId = value;
                }
                else if (name == "ManufacturerId")
                {
                    manufacturerId = value;
                }
                else
                {
                    networkVariables.Add(new KeyValuePair<string, string>(name, value));
                }
            }

            ProgramId = programId;
            ManufacturerId = manufacturerId;
            NetworkVariables = networkVariables;
            _system.Changed(null);
        }

        /// <summary>
        /// Values keep the text they are written with, so there are no formats to bring up to date.
        /// </summary>
        public void ResyncToResources(int options)
        {
        }
    }
}
