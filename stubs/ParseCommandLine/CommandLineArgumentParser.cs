// Stands in for the ParseCommandLine library (not served by NuGet), written from its only caller, DRASANEX.Domain's ConsoleManager.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParseCommandLine
{
    /// <summary>
    /// Splits command line arguments of the form <c>/Name=Value</c> (or <c>/Name</c>) into names and values.
    /// Names are case-insensitive; a value in double quotes may hold spaces, even when the line was split on spaces.
    /// <c>/Help</c> or <c>/?</c> asks for help.
    /// </summary>
    public abstract class CommandLineArgumentParser
    {
        private readonly List<KeyValuePair<string, string>> _arguments = new List<KeyValuePair<string, string>>();
        private readonly HashSet<string> _usedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<object> _appliedTo = new List<object>();

        protected CommandLineArgumentParser(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string argument = args[i].Trim();
                if (argument.Length < 2 || argument[0] != '/')
                    continue;

                int separator = argument.IndexOf('=');
                string name = separator < 0 ? argument.Substring(1) : argument.Substring(1, separator - 1);
                string value = separator < 0 ? null : argument.Substring(separator + 1);

                if (value != null && value.StartsWith("\""))
                {
                    // Rejoin a quoted value that was split on its spaces.
                    while ((value.Length < 2 || !value.EndsWith("\"")) && i + 1 < args.Length)
                        value = value + " " + args[++i];
                    value = value.Trim('"');
                }

                if (name.Equals("Help", StringComparison.OrdinalIgnoreCase) || name == "?")
                    HelpRequired = true;
                else
                    _arguments.Add(new KeyValuePair<string, string>(name, value));
            }
        }

        /// <summary>
        /// True when <c>/Help</c> or <c>/?</c> was given.
        /// </summary>
        public bool HelpRequired { get; private set; }

        /// <summary>
        /// True when the caller shows its own help; false when applying the arguments to a class writes that class's help.
        /// </summary>
        public bool DisplayCustomHelp { get; private set; }

        public void ChangeDisplayCustomHelp(bool value)
        {
            DisplayCustomHelp = value;
        }

        /// <summary>
        /// Sets each property of <paramref name="value"/> to its <see cref="System.ComponentModel.DefaultValueAttribute"/>.
        /// </summary>
        public abstract void SetDefaults(object value);

        /// <summary>
        /// Sets the properties of <paramref name="value"/> that were named on the command line.
        /// </summary>
        public void ApplyArgumentsToThisClass(object value)
        {
            if (HelpRequired && !DisplayCustomHelp)
                writeProperties(value, false);

            foreach (var argument in _arguments)
            {
                if (applyArgument(value, argument.Key, argument.Value))
                    _usedNames.Add(argument.Key);
            }
            if (!_appliedTo.Contains(value))
                _appliedTo.Add(value);
        }

        /// <summary>
        /// Writes every class the arguments were applied to, with the values its properties now hold, and the arguments no class took.
        /// </summary>
        public void OutputResultsToConsole()
        {
            Console.WriteLine("Command line: {0}", string.Join(" ", _arguments.Select(a => a.Value == null ? "/" + a.Key : "/" + a.Key + "=" + a.Value)));
            foreach (object value in _appliedTo)
                writeProperties(value, true);

            var unused = _arguments.Where(a => !_usedNames.Contains(a.Key)).Select(a => "/" + a.Key).ToList();
            if (unused.Count > 0)
                Console.WriteLine("Not used: {0}", string.Join(" ", unused));
        }

        /// <summary>
        /// Sets the property called <paramref name="name"/> of <paramref name="value"/>; false when it has none.
        /// </summary>
        protected abstract bool applyArgument(object value, string name, string argumentValue);

        /// <summary>
        /// Writes one line per property of <paramref name="value"/>: name, type or current value, default and description.
        /// </summary>
        protected abstract void writeProperties(object value, bool withValues);
    }
}
