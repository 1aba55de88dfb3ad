/*
 * Turns command-line arguments into a typed parameter object. The constructor stores the
 * arguments. With none, it prints help and never creates the parser; otherwise it builds a
 * PropertyParameterParser with custom help switched on. Process fills a General object, stops with
 * HelpMessageException when help is requested, may silence console output, validates General, and
 * then dispatches on Action to fill a more specific parameter class. For Device it dispatches a
 * second time on Type and Function. Every fill applies the parser's defaults and then the parsed
 * arguments to a fresh instance. Because of this, Process and the ApplyArguments methods need
 * HasArguments to be true first.
 */
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using ParseCommandLine;

namespace DRASANEX.Domain.Managers
{
    public class ConsoleManager
    {
        /// <summary>
        /// Stays null when the constructor receives an empty array. Every Apply… method and
        /// ApplyDefaults go through it.
        /// </summary>
        private CommandLineArgumentParser _commandLineParser;

        public string[] Arguments { get; private set; }

        /// <summary>
        /// args must not be null, because its Length is read straight away. With zero arguments the
        /// help text is printed and the constructor returns before any parser exists.
        /// </summary>
        public ConsoleManager(string[] args)
        {
            Arguments = args;
            if (args.Length.Equals(0))
            {
                helpCommandList();
                return;
            }

            _commandLineParser = new PropertyParameterParser(Arguments);
            // Process prints this class's own help list only when DisplayCustomHelp and
            // HelpRequired are both set. The first of these flags is switched on here.
            _commandLineParser.ChangeDisplayCustomHelp(true);
        }

        public bool HasArguments
        {
            get 
            {
                // This check also covers a null array, which the constructor itself does not allow
                // for.
                return (Arguments != null && Arguments.Length > 0);
            }
        }

        public BaseParameter Process()
        {
            // General is filled before the help check, so the parser's help flags are read only
            // after the arguments have been applied once.
            General general = ApplyArgumentsToClass_General();
            if (_commandLineParser.DisplayCustomHelp && _commandLineParser.HelpRequired)
            {
                this.helpCommandList();
                // Throwing after the help is printed stops the caller from going on to validation
                // or any action.
                throw new HelpMessageException();
            }

            // Replacing Console.Out with TextWriter.Null discards every later Console.Write in the
            // process, including the tables printed by ActionListManager. The help text above is
            // printed before this point, so Quiet does not hide it.
            if (general.Quiet) 
                Console.SetOut(TextWriter.Null);

            return determineWhichActionToUndertake(general);
        }

        public CommandLineArgumentParser Parser
        {
            get 
            {
                return _commandLineParser;
            }
        }

        /// <summary>
        /// Defaults are applied first so that any value given on the command line overrides them.
        /// The same instance is filled and returned.
        /// </summary>
        public BaseParameter ApplyArguments(BaseParameter value)
        {
            ApplyDefaults(value);
            _commandLineParser.ApplyArgumentsToThisClass(value);
            return value;
        }

        public General ApplyArgumentsToClass_General()
        {
            return ApplyArguments(new General()) as General;
        }
        /// <summary>
        /// GPO throws at once. For EasySwitch the Function value picks the parameter class, so
        /// /Function=Control yields a filled EasySwitchControl. Any other Type, or an unlisted
        /// Function, throws NotImplementedException.
        /// </summary>
        public EasySwitch ApplyArgumentsToClass_Device()
        {
            // This object is filled only so that Type and Function can be read. The returned
            // object is a fresh instance of the chosen subclass, filled again from the same
            // arguments.
            var function = ApplyArguments(new EasySwitchFunction()) as EasySwitchFunction;
            if (function.Type == DeviceSelectionList.GPO)
            {
                throw new NotImplementedException("Device: GPO is not yet implemented.");
            }
            if (function.Type == DeviceSelectionList.EasySwitch)
            {
                if (function.Function == FunctionSelectionList.Add)
                    return applyArgumentsToClass_EasySwitchAdd();
                else if (function.Function == FunctionSelectionList.Control)
                    return applyArgumentsToClass_EasySwitchControl();
                else if (function.Function == FunctionSelectionList.Update)
                    return applyArgumentsToClass_EasySwitchUpdate();
                else if (function.Function == FunctionSelectionList.Delete)
                    return applyArgumentsToClass_EasySwitchDelete();
                else
                    throw new NotImplementedException("Function: Unknown name passed and is not implemented.");
            }
            throw new NotImplementedException("Type: Unknown name passed and is not implemented.");
        }
        public List ApplyArgumentsToClass_List()
        {
            return ApplyArguments(new List()) as List;
        }
        protected SetEC applyArgumentsToClass_SetEC()
        {
            return ApplyArguments(new SetEC()) as SetEC;
        }
        public TestScenario ApplyArgumentsToClass_Test()
        {
            return ApplyArguments(new TestScenario()) as TestScenario;
        }
        protected EasySwitchDelete applyArgumentsToClass_EasySwitchDelete()
        {
            return ApplyArguments(new EasySwitchDelete()) as EasySwitchDelete;
        }
        protected EasySwitchAdd applyArgumentsToClass_EasySwitchAdd()
        {
            return ApplyArguments(new EasySwitchAdd()) as EasySwitchAdd;
        }
        protected EasySwitchControl applyArgumentsToClass_EasySwitchControl()
        {
            return ApplyArguments(new EasySwitchControl()) as EasySwitchControl;
        }
        protected EasySwitchUpdate applyArgumentsToClass_EasySwitchUpdate()
        {
            return ApplyArguments(new EasySwitchUpdate()) as EasySwitchUpdate;
        }

        /// <summary>
        /// Validation of General runs before any dispatch. Broken rules stop processing with
        /// EABrokenRuleException, which carries the list of broken rules.
        /// </summary>
        protected BaseParameter determineWhichActionToUndertake(General general)
        {
            // Validate everything has been set
            var validation = new ValidationManager(general);
            validation.Validate();
            if (validation.RulesBroken.HasBrokenRules)
                throw new CrossCutter.Exceptions.EABrokenRuleException(validation.RulesBroken, "Mandatory configuration entries are missing.");

            if (general.Action == ActionSelectionList.Device) return ApplyArgumentsToClass_Device();
            if (general.Action == ActionSelectionList.List) return ApplyArgumentsToClass_List();
            if (general.Action == ActionSelectionList.SetEC) return applyArgumentsToClass_SetEC();
            if (general.Action == ActionSelectionList.Test) return ApplyArgumentsToClass_Test();
            // SystemMaintenance is filled inline here instead of through a dedicated helper like
            // the other actions.
            if (general.Action == ActionSelectionList.SysMain) return ApplyArguments(new SystemMaintenance()) as SystemMaintenance;

            // When no Action matches, the result is a new General with no defaults or arguments
            // applied, not the general that was passed in.
            return new General();
        }
 
        public void ApplyDefaults(BaseParameter value)
        {
            _commandLineParser.SetDefaults(value);
        }
        public void DisplayCommandLineProperties(BaseParameter value)
        {
            _commandLineParser.OutputResultsToConsole();
        }

        /// <summary>
        /// EAConsoleHelp.txt is looked up by relative path, so in the current working directory.
        /// When it exists it is echoed line by line in place of the built-in text.
        /// </summary>
        private void helpCommandList()
        {
            if (File.Exists("EAConsoleHelp.txt"))
            {
                try { 
                    using (StreamReader sr = new StreamReader("EAConsoleHelp.txt"))
                    {
                        String line;
                        // Read 
                        while ((line = sr.ReadLine()) != null)
                        {
                            Console.WriteLine(line);
                        }
                    }
                    // This return is reached only after the whole file has been read. If a read
                    // fails, the error is printed and control falls through to the built-in help
                    // below.
                    return;

                }
                catch (Exception e)
                {
                    Console.WriteLine("Error found looking for 'EAConsoleHelp.txt', the error was: {0}", e.Message);
                }
            }

            // The built-in lines are written unwrapped at full width, so the buffer is widened to
            // 140 first when it is narrower.
            if (Console.BufferWidth < 140)
            {
                Console.SetBufferSize(140, Console.BufferHeight);
            }
            // A trailing * marks the default value, as the definitions section below explains.
            Console.WriteLine(helpCommandFormatter("EAConsole.exe", "/Help /Quiet /Action=[IPSearch|SetEC|List|Device]"));
            Console.WriteLine(helpCommandFormatter("_______________"));
            Console.WriteLine(helpCommandFormatter("/Action", "=IPSearch [/IPRangeStart] [/IPRangeEnd] [/UrlToFind] [/FindFirst]"));
            Console.WriteLine(helpCommandFormatter("/IPRangeStart", "192.168.1.0*"));
            Console.WriteLine(helpCommandFormatter("/IPRangeEnd", "192.168.1.255*"));
            Console.WriteLine(helpCommandFormatter("/UrlToFind"));
            Console.WriteLine(helpCommandFormatter("/FindFirst", "true*|false"));
            Console.WriteLine(helpCommandFormatter("_______________"));
            Console.WriteLine(helpCommandFormatter("/Action", "=SetEC [/IpAddress] [/LatituedLongitude]"));
            Console.WriteLine(helpCommandFormatter("/IpAddress", "=192.168.1.222*"));
            Console.WriteLine(helpCommandFormatter("/LatituedLongitude", "=192.168.1.255*"));
            Console.WriteLine(helpCommandFormatter("_______________"));
            Console.WriteLine(helpCommandFormatter("/Action", "=List [/IPAddress]"));
            Console.WriteLine(helpCommandFormatter("_______________"));
            Console.WriteLine(helpCommandFormatter("/Action", "=Device [/Type=Easyswitch]"));
            Console.WriteLine(helpCommandFormatter("/Type", "=EasySwitch [/Function=(Add|Control|Update|Delete)]"));
            Console.WriteLine(helpCommandFormatter("/Function", "=Add [/ID] [/TemplateName] [/ConfigurationName]"));
            Console.WriteLine(helpCommandFormatter("/Function", "=Control [/ID] [/Port] [/Turn] [/Cycle] [/Dim] [/Duration] [/Start] [/Repeat] [/Finish] [/Cancel] [/AllClear]"));
            Console.WriteLine(helpCommandFormatter("/Function", "=Update [/ID] [/ESlocation] [/Port] [/NameOfPort] [/Zone] [/Group] [/Volts] [/MaxDuration] [/BannedTimes]"));
            Console.WriteLine(helpCommandFormatter("/Function", "=Delete [/ID]"));
            Console.WriteLine(helpCommandFormatter("/ID"));
            Console.WriteLine(helpCommandFormatter("/Port", "=A|B"));
            Console.WriteLine(helpCommandFormatter("/Turn", "=On|Off"));
            Console.WriteLine(helpCommandFormatter("/Dim", "=0-100"));
            Console.WriteLine(helpCommandFormatter("/Duration", "=0-6546700"));
            Console.WriteLine(helpCommandFormatter("/Duration", "=0-100"));
            Console.WriteLine(helpCommandFormatter("_______________"));
            Console.WriteLine(helpCommandFormatter("/Quiet", "=true|false"));
            Console.WriteLine(helpCommandFormatter("_______________"));
            // This section prints each name highlighted on its own line, with its description on
            // the next line.
            helpCommandFormatterDetails("--- Definations ---");
            helpCommandFormatterDetails("*", "Denotes the default setting.");
            helpCommandFormatterDetails("/Action", "Is the main internal action to undertake.");
            helpCommandFormatterDetails("/IPRangeStart", "IP range to start searching from.");
            helpCommandFormatterDetails("/IPRangeEnd", "IP range to stop searching at.");
            helpCommandFormatterDetails("/UrlToFind", "DO NOT MODIFY UNLESS INSTRUCTED.  This defines the webservice name to search for (iLonSmartServer address).");
            helpCommandFormatterDetails("/FindFirst", "When search finds a match (this first), stop searching and set as default IP address.");
            helpCommandFormatterDetails("/IpAddress", "Location of the iLonSmartServer on your network.");
            helpCommandFormatterDetails("/LatituedLongitude", "Location when the iLonSmartServer is located.");
            helpCommandFormatterDetails("/List", "Outputs current registered Easyswitch data.");
            helpCommandFormatterDetails("=Device", "Currently only the Easyswitch exists.");
            helpCommandFormatterDetails("=Add", "Register a new Easyswitch device.");
            helpCommandFormatterDetails("=Control", "Controls what an Easyswitch device does.");
            helpCommandFormatterDetails("=Update", "Controls settings associated with an Easyswitch device.");
            helpCommandFormatterDetails("=Delete", "Removes and Easyswitch device.");
            helpCommandFormatterDetails("/ID", "NeuronID allocated to each Easyswitch");
            helpCommandFormatterDetails("/Port", "Nominate which Easyswitch port to control.  Each Easyswitch has two (2) ports.");
            helpCommandFormatterDetails("/Turn", "Turn the Easyswitch on or off.  Note: You must have set the '/Duration' and '/Dim' to ensure it will turn on.");
            helpCommandFormatterDetails("/Dim", "How much voltage to supply.  When using /Port=A (0 to 100), when /Port=B (only value is 100).  Note: 0=min (off), 100=max (on).");
            helpCommandFormatterDetails("/Duration", "How long to stay active for.  The Easyswitch will turn off when the duration is reached.  Enter a value in seconds.");
            helpCommandFormatterDetails("/TemplateName", "DO NOT MODIFY UNLESS INSTRUCTED.  Defines the defination name associated with the EasySwitch.");
            helpCommandFormatterDetails("/ConfigurationName", "DO NOT MODIFY UNLESS INSTRUCTED.  Defines the object structure associated with the EasySwitch.");
            helpCommandFormatterDetails("/Quiet", "When using as commandline process, don't output results to this screen when running.");
        }
        /// <summary>
        /// The parameter is padded on the right to 20 characters, followed by a space and the
        /// property. For example, "/Port" gets 15 padding spaces, then " =A|B". Longer names are
        /// not cut, and an empty property leaves only the padded name.
        /// </summary>
        private string helpCommandFormatter(string parameter, string property="")
        {
            return string.Format("{0,-20} {1}", parameter, property);
        }
        private void helpCommandFormatterDetails(string parameter, string property = "")
        {
            // Colours are reset before the line break so that the highlight covers only the name
            // text.
            Console.BackgroundColor = ConsoleColor.Blue;
            Console.ForegroundColor = ConsoleColor.White;
            Console.Write(parameter);
            Console.ResetColor();
            Console.WriteLine();

            // A blank description prints nothing, so a title such as the "--- Definations ---"
            // heading takes a single line.
            if (!string.IsNullOrWhiteSpace(property))
                Console.WriteLine(property);
        }
    }
}
