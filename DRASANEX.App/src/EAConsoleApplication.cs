/*
 * Reads command-line arguments, turns them into one parameter object, and runs the matching action
 * against the shared repository. The actions are listing switches, changing system settings,
 * adding, updating, controlling or deleting a switch, running test scenarios, and resetting server
 * settings. Process loads the stored settings and parses the arguments under a lock. It keeps the
 * parsed result, the console manager, the settings and the activation time in fields, and execute
 * and the handlers read these fields later. Switch control maps the port values, saves or hands
 * over the switch record, activates it through SwitchManager, and then recalculates the next run
 * of a sun-event task schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRASANEX.Domain.Managers;
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.CrossCutter;
using DRASANEX.Domain.ViewModels;
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.App.Manager;
using DRASANEX.Domain;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.CrossCutter.Resources;
using DRASANEX.Domain.ViewModels.OpenLNS;

using static DRASANEX.Domain.ViewModels.Enums.ControlStatusSelectionList;
using static DRASANEX.Domain.ViewModels.Enums.OutputDisplaySelectionList;
using static DRASANEX.Domain.ViewModels.Enums.PortSelectionList;

namespace DRASANEX.App
{
    /// <summary>
    /// Keeps the state of each run in instance fields, so Process must fill them before any handler
    /// runs; one lock around each run stops a second call from overwriting these fields halfway
    /// through.
    /// </summary>
    public class EAConsoleApplication
    {
        /// <summary>
        /// Built with the runtime type, so a subclass logs under its own type and not under
        /// EAConsoleApplication.
        /// </summary>
        protected LogService _log;
        public EAConsoleApplication(SharedApplicationRepository repository)
        {
            _log = new LogService(this.GetType());
            // The repository provides every store used here: system settings, switch records,
            // schedules, the OpenLNS server and the sun rise/set request. It is not checked, so a
            // null repository fails at the first settings read in Process.
            _repository = repository;
        }
        /// <summary>
        /// The parameter object parsed from the arguments; execute treats null as "no action
        /// matched" and throws.
        /// </summary>
        private BaseParameter _result = null;
        private ConsoleManager _consoleManager = null;
        /// <summary>
        /// Loaded again at the start of every Process call; processSetEC changes this copy and
        /// writes it back.
        /// </summary>
        private DBTableSystemSettings _eaSettings;
        private SharedApplicationRepository _repository;
        public SharedApplicationRepository Repository { get { return _repository; } }
        /// <summary>
        /// An optional time from the caller. It is passed to DBTableEasySwitchFactory and chooses
        /// which SwitchManager.Activate overload runs; when it is null, the overload without a time
        /// is used.
        /// </summary>
        private DateTime? _activatedOn = null;
        /// <summary>
        /// A private lock object, so no outside code can take this lock and block or interleave
        /// runs.
        /// </summary>
        private object thisLock = new object();

        public void Process(string[] args, DateTime? activatedOn = null)
        {
            // The lock covers parsing and the whole handler run, so two calls on one instance run
            // strictly one after the other.
            lock (thisLock)
            {
                try
                {
                    _activatedOn = activatedOn;
                    // The settings are read fresh on each call, so values saved by an earlier
                    // SetEC run are seen here.
                    _eaSettings = _repository.FileDataStore.Get();

                    _consoleManager = new ConsoleManager(args);
                    // With no arguments, nothing is parsed or executed, and Process returns
                    // without an error.
                    if (_consoleManager.HasArguments)
                    {
                        _result = _consoleManager.Process();
                        execute();
                    }
                }
                catch (HelpMessageException ex)
                {
                    // A help request is only logged and not rethrown, so the caller sees a normal
                    // return.
                    _log.Error(ex.Message);
                }
                catch (Exception)
                {
                    // On any other failure, the parsed properties are printed when a console
                    // manager exists. The bare throw then rethrows the original exception with its
                    // stack trace intact.
                    _consoleManager?.DisplayCommandLineProperties(_result);
                    throw;
                }
            }
        }
        /// <summary>
        /// If <see cref="_result"/> is NULL, when <see cref="ConsoleManager.Process"/> returns <see cref="EAResultBase"/> no need to continue.
        /// </summary>
        /// <returns><see cref="bool"/> - Indicates whether further processing should be ignored.</returns>
        private bool dontProcess()
        {
            return _result == null;
        }
        private void execute()
        {
            // A null parse result becomes an explicit NullReferenceException with a message, not a
            // crash further down.
            if (dontProcess())
                throw new NullReferenceException("The process couldn't find any matching commandline arguments.");
            else
            {
                // Each branch tests the concrete parameter type made by the parser, logs the
                // action and casts to that type; any other type ends in NotImplementedException.
                if (_result is DRASANEX.Domain.Parameters.List)
                {
                    _log.Info("Executing: /Action=List");
                    processActionList(_result as DRASANEX.Domain.Parameters.List);
                }
                else if (_result is DRASANEX.Domain.Parameters.SetEC)
                {
                    _log.Info("Executing: /Action=SetEC");
                    processSetEC(_result as DRASANEX.Domain.Parameters.SetEC);
                }
                else if(_result is DRASANEX.Domain.Parameters.EasySwitch)
                {
                    _log.Info("Executing: /Action=EasySwitch");
                    processEasySwitch(_result as DRASANEX.Domain.Parameters.EasySwitch);
                }
                else if (_result is DRASANEX.Domain.Parameters.TestScenario)
                {
                    _log.Info("Executing: /Action=Test");
                    processTestScenario(_result as DRASANEX.Domain.Parameters.TestScenario);
                }
                else if (_result is DRASANEX.Domain.Parameters.SystemMaintenance)
                {
                    _log.Info("Executing: /Action=SysMain");
                    processSystemMaintenance(_result as DRASANEX.Domain.Parameters.SystemMaintenance);
                }
                else
                    throw new NotImplementedException("Process must match the following actions: IPSearch, List, Device or SetEC.");
            }
        }
        /// <summary>
        /// Lists one switch or all stored switches through ActionListManager. The Active and
        /// InActive status filters throw before any data is read.
        /// </summary>
        protected void processActionList(DRASANEX.Domain.Parameters.List list)
        {
            List<EasySwitchDevice> deviceList = null;
            ActionListManager manager = new ActionListManager();
            // Only a status that is neither Active nor InActive reaches the listing code below.
            if (list.Status == Active)
            {
                throw new NotImplementedException("This will be implemented shortly: 'list.Type == ControlStatusSelectionList.Active'.");
            }
            else if (list.Status == InActive)
            {
                throw new NotImplementedException("This will be implemented shortly: 'list.Type == ControlStatusSelectionList.InActive'.");
            }
            DBTableEasySwitchFactory factEasySwitch = new DBTableEasySwitchFactory();
            // When an ID was given on the command line, only that record is loaded, converted to a
            // device and shown.
            if (list.IDChanged)
            {
                DBTableEasySwitch data = _repository.FileDataSwitch.Get(list.ID);
                EasySwitchDevice device = factEasySwitch.GetDevice(data);
                manager.Show(device);
            }
            else
            {
                // Without an ID, every stored switch record is converted. A null list and an empty
                // list each throw SmartServerException with a different message.
                List<DBTableEasySwitch> switches = _repository.FileDataSwitch.GetEasySwitches();
                deviceList = factEasySwitch.GetDevices(switches);
                if (deviceList == null)
                    throw new SmartServerException("Sorry, but the resulting search found no 'easy switches', but returned 'Null'... Please try again.");
                else if (deviceList.Count == 0)
                    throw new SmartServerException("Sorry, but the resulting search found no 'easy switches' on the smart server.  You need to register your easy switch with the smart server before it can be searched.");
                else
                {
                    // Simple prints the device list and All throws; any other Show value prints
                    // nothing and raises no error.
                    if (list.Show == OutputDisplaySelectionList.Simple)
                        manager.Show(deviceList);
                    else if (list.Show == OutputDisplaySelectionList.All)
                        throw new NotImplementedException("This will be implements shortly: 'All'.");

                }
            }
        }
        /// <summary>
        /// Changes the system settings. Validation runs first, so broken rules throw before
        /// anything is read or written.
        /// </summary>
        private void processSetEC(SetEC setEc)
        {
            ValidationManager manager = new ValidationManager(setEc);
            manager.Validate();
            if (manager.RulesBroken.HasBrokenRules)
                throw new EABrokenRuleException(manager.RulesBroken);

            // Defaults apply only when the reset option was given and set to true. ApplyDefaults
            // rewrites the values, and every Changed flag is then forced to true, so each copy
            // step below takes the default.
            if (setEc.ResetToDefaultsChanged && setEc.ResetToDefaults)
            {
                _consoleManager.ApplyDefaults(setEc);

                //What these do is enure all are updated;
                setEc.TimeDisplayChanged = true;
                setEc.RefreshRateChanged = true;
                setEc.GPSChanged = true;
                setEc.ShowSettingsChanged = true;
                setEc.Port_Max_IrrigationChanged = true;
                setEc.Port_Max_LightsChanged = true;
            }
            // Prints the stored values read fresh from the store, before any change below is
            // saved.
            if (setEc.ShowSettings)
            {
                //This is presented before any change has been applied;
                EASettingsManager.ExportValuesToConsole(_repository.FileDataStore.Get(), true);
            }
            bool saveSettings = false;
            var refreshRate = setEc.RefreshRateChanged;

            // Each setting is copied only when its Changed flag is set. For example, if only GPS
            // is given, LatituedLongitude is replaced and the two port maximums keep their loaded
            // values.
            if (setEc.GPSChanged)
            {
                _eaSettings.LatituedLongitude = setEc.GPS;
                saveSettings = true;
            }
            if (setEc.Port_Max_IrrigationChanged)
            {
                _eaSettings.Port_Max_Irrigation = setEc.Port_Max_Irrigation;
                saveSettings = true;
            }
            if (setEc.Port_Max_LightsChanged)
            {
                _eaSettings.Port_Max_Lights = setEc.Port_Max_Lights;
                saveSettings = true;
            }
            // The settings are written back on every SetEC run; saveSettings only decides whether
            // the second printout appears.
            _repository.FileDataStore.Save(_eaSettings);
            if (saveSettings && setEc.ShowSettings)
            {
                // The second printout reads the store again after saving, so it shows what was
                // actually written.
                EASettingsManager.ExportValuesToConsole(_repository.FileDataStore.Get(), false);
            }
        }
        /// <summary>
        /// Validates the switch request, then branches on its subclass: Add, Update, Control or
        /// Delete. An unknown subclass throws NotImplementedException.
        /// </summary>
        private void processEasySwitch(EasySwitch easySwitch)
        {
            ValidationManager manager = new ValidationManager(easySwitch);
            manager.Validate();
            if (manager.RulesBroken.HasBrokenRules)
                throw new EABrokenRuleException(manager.RulesBroken);

            DBTableEasySwitchFactory factTableEasySwitch = new DBTableEasySwitchFactory();
            EasySwitchFactory factSwitch = new EasySwitchFactory();

            if (easySwitch is EasySwitchAdd)
            {
                Console.WriteLine("NeuronID: {0} - Executing: /Function=Add", easySwitch.ID);
                _log.Info("Executing: /Function=Add");

                EasySwitchAdd switchAdd = (EasySwitchAdd)easySwitch;

                // The neuron ID is registered on the OpenLNS server before the local record is
                // built; if that call throws, no local record is saved.
                _repository.OpenLnsServer.Add(easySwitch.ID);
                DBTableEasySwitchFactory fact = new DBTableEasySwitchFactory();
                DBTableEasySwitch dataTable = new DBTableEasySwitch()
                {
                    NeuronID = easySwitch.ID,
                    IsDeleted = false
                };
                // FactoryDefault fills the new record's port values before it is saved, so a newly
                // added switch always starts from defaults.
                fact.FactoryDefault(dataTable);
                _repository.FileDataSwitch.Save(dataTable);
            }
            else if (easySwitch is EasySwitchUpdate)
            {
                Console.WriteLine("NeuronID: {0} - Executing: /Function=Update", easySwitch.ID);
                _log.Info("Executing: /Function=Update");

                EasySwitchUpdate easySwitchUpdate = (EasySwitchUpdate)easySwitch;
                // An empty NeuronID on the returned record is treated as "not stored yet". The
                // record is then set up as a new switch with defaults and not deleted.
                DBTableEasySwitch data = _repository.FileDataSwitch.Get(easySwitch.ID);
                if (string.IsNullOrEmpty(data.NeuronID))
                {
                    Console.WriteLine("NeuronID: {0} - Does not exist, adding new switch data to DB", easySwitch.ID.ToUpper());
                    // A switch stored on this path keeps its ID in upper case, for example "ab12"
                    // becomes "AB12".
                    data.NeuronID = easySwitch.ID.ToUpper();
                    DBTableEasySwitchFactory factDataPort = new DBTableEasySwitchFactory();
                    factDataPort.FactoryDefault(data);
                    data.IsDeleted = false;
                }
                // The command-line port values are mapped onto the record, whether it is new or
                // existing, and the record is saved.
                factTableEasySwitch.MapPort(data, easySwitchUpdate);
                _repository.FileDataSwitch.Save(data);
            }
            else if (easySwitch is EasySwitchControl)
            {
                Console.WriteLine("NeuronID: {0} - Executing: /Function=Control", easySwitch.ID);
                _log.Info("Executing: /Function=Control");

                // Control goes through activateEasySwitch, which maps, saves or hands over the
                // record, activates the switch and recalculates the schedule.
                activateEasySwitch(easySwitch as EasySwitchControl);
            }
            else if (easySwitch is EasySwitchDelete)
            {
                _log.Info("Executing: /Function=Delete");

                // Delete keeps the record and marks it deleted, with a time and a status text. The
                // local save happens before the server delete, so if the server call fails, the
                // record stays marked deleted locally.
                DBTableEasySwitch data = _repository.FileDataSwitch.Get(easySwitch.ID);
                data.IsDeleted = true;
                data.DeletedOn = DateTime.Now;
                data.StatusValue = "Not Available";
                _repository.FileDataSwitch.Save(data);
                _repository.OpenLnsServer.Delete(easySwitch.ID);

                _log.Schedule("Executed: /Function=Delete | NeuronID: {0}", easySwitch.ID);
            }
            else
                throw new NotImplementedException();
        }
        /// <summary>
        /// Both test flags can be set in one run; cycling runs first, then resetting. Each step
        /// goes through processEasySwitch, so the same validation and storage rules apply as for
        /// real commands.
        /// </summary>
        private void processTestScenario(TestScenario testScenario)
        {
            TestScenarioManager manager = new TestScenarioManager();
            if (testScenario.CycleSwitches)
            {
                Console.WriteLine("Testing switches");
                // GetAll returns one entry per applied port. Each entry gets an Update, which is
                // saved first, and then a Control call that reads the saved record.
                foreach (DRASANEX.Domain.ViewModels.EasySwitchPortApplied port in _repository.OpenLnsServer.GetAll())
                {
                    var id = port.NeuronID;
                    Console.WriteLine("Testing deviceId: {0}", id);

                    Console.WriteLine("Testing: {0}", port.Port);
                    // The mock update and turn-on values are passed to TestScenarioManager exactly
                    // as written here.
                    EasySwitchUpdate easySwitchUpdate = manager.Mock_EasySwitch_Update(id, port.Port, 10);
                    processEasySwitch(easySwitchUpdate);

                    EasySwitchControl easySwitchControl = manager.Mock_EasySwitch_DeviceTurnOn(id, port.Port, 5);
                    processEasySwitch(easySwitchControl);
                }
                Console.WriteLine("Testing switches completed");
            }
            if (testScenario.ResetSwitches)
            {
                Console.WriteLine("Resetting switch data");
                // The port list is read once into a variable, so the Last check below looks
                // through the same entries the loop is walking.
                var ports = _repository.OpenLnsServer.GetAll();
                foreach (DRASANEX.Domain.ViewModels.EasySwitchPortApplied port in ports)
                {
                    var id = port.NeuronID;
                    Console.WriteLine("DeviceId: {0}", id);

                    Console.WriteLine("Resetting: {0}", port.Port);
                    EasySwitchUpdate easySwitchUpdate = manager.Mock_EasySwitch_Update(id, port.Port, 0);
                    processEasySwitch(easySwitchUpdate);
                    // This line is fixed text; it is not read from the values that were just
                    // applied.
                    Console.WriteLine(" | Volts = 0.0 0, Dimming = 100.0 0, TimeOn = 60mins");

                    EasySwitchControl easySwitchControl = manager.Mock_EasySwitch_DeviceTurnOn(id, port.Port, 0);
                    processEasySwitch(easySwitchControl);

                    // A device with several ports is deleted only once. For ports A and B of one
                    // device: after A, the last entry for that ID is B, so the loop continues;
                    // after B, the device is deleted.
                    if (port != ports.Last(p => p.NeuronID == id))
                        continue; // the device is deleted once, after its last port is reset

                    Console.WriteLine("Deleting deviceId: {0}", id);
                    EasySwitchDelete delete = new EasySwitchDelete() { ID = id };
                    processEasySwitch(delete);
                }
                Console.WriteLine("Resetting switch data, completed.");
            }
        }
        /// <summary>
        /// Resets the OpenLNS settings to factory defaults and sends them to the server's XIF. None
        /// of the SystemMaintenance values are read.
        /// </summary>
        private void processSystemMaintenance(SystemMaintenance sysMain)
        {
            OpenLnsSettings settings = new OpenLnsSettings();
            settings.ResetFactoryDefaults();
            _repository.OpenLnsServer.UpdateXif(settings);
        }
        /// <summary>
        /// Turns one switch port on or off. The port values are applied, the record is saved or
        /// handed to SwitchManager, the switch is activated, and the next sun-event run is then
        /// recalculated.
        /// </summary>
        private void activateEasySwitch(EasySwitchControl consoleControl)
        {
            DRASANEX.Domain.SwitchIdentification switchIdentification = new SwitchIdentification();
            // The command-line ID and port are combined, and the resulting NeuronId is used for
            // the lookup and the schedule update.
            switchIdentification.SetNeuronPortId(consoleControl.ID, consoleControl.Port);
            DBTableEasySwitch dataTableEasySwitch = _repository.FileDataSwitch.Get(switchIdentification.NeuronId);
            // An empty NeuronID means no stored record, so the action stops here before anything
            // is saved or activated.
            if (string.IsNullOrEmpty(dataTableEasySwitch.NeuronID))
                throw new Exception(string.Format(ExceptionMessage.NeuronIDNotFound, switchIdentification.NeuronId));

            // With UseDefaultSettings set, the mapping is skipped, so the stored port values are
            // used unchanged.
            if (!consoleControl.UseDefaultSettings)
            {
                _log.Debug("Overriding switch settings - using consol command line inputs.");
                _log.Debug("DBTableEasySwitchFactory().MapPort()");
                new DBTableEasySwitchFactory(_activatedOn).MapPort(dataTableEasySwitch, consoleControl);
            }

            _log.Debug("Creating SwitchManager()");
            var sm = new SwitchManager(_repository);
            // For a scheduled run with command-line overrides, the mapped record is given to
            // SwitchManager and not saved here. In every other case the record is saved first, and
            // SwitchManager gets only the repository.
            if (consoleControl.ProcessInit == ControlProcessInitType.TaskSchedule && !consoleControl.UseDefaultSettings)
            {
                _log.Debug("consoleControl.ProcessInit == ControlProcessInitType.TaskSchedule && consoleControl.BrightnessChanged");
                sm = new SwitchManager(_repository, dataTableEasySwitch);
            }
            else
            {
                _log.Debug("_repository.FileDataSwitch.Save(dataTableEasySwitch)");
                _repository.FileDataSwitch.Save(dataTableEasySwitch);
            }

            try
            {
                // The execution details are copied onto the identification before activation, so
                // SwitchManager receives them with the switch ID.
                switchIdentification.ProcessExecuted = consoleControl.ProcessExecuted;
                switchIdentification.ProcessExecutedBy = consoleControl.ProcessExecutedBy;
                
                _log.Debug("EAConsoleApplication - Process Executed : {0} (Changed: {1}) by {2}", consoleControl.ProcessExecuted, consoleControl.ProcessExecutedChanged, consoleControl.ProcessExecutedBy);
                _log.Debug("sm.Activate()");
                if (_activatedOn.HasValue)
                    sm.Activate(switchIdentification, consoleControl.Turn.Equals("on", StringComparison.OrdinalIgnoreCase), _activatedOn.Value);
                else
                    sm.Activate(switchIdentification, consoleControl.Turn.Equals("on", StringComparison.OrdinalIgnoreCase));

            }
            catch(Exception ex)
            {
                // Activation errors are logged and not rethrown, so the schedule recalculation
                // below still runs after a failed activation.
                _log.Error(ex.Message);
            }

            // Runs after every activation attempt, whether it succeeded or not.
            updateSchedeleSunevent(consoleControl, switchIdentification.NeuronId);
        }
        /// <summary>
        /// Re-calculates sun events schedules and updates storage with next runtime date.
        /// </summary>
        /// <param name="consoleControl">Command line <see cref="EasySwitchControl"/></param>
        /// <param name="neuronID"><see cref="string"/> - 12 digit </param>
        private void updateSchedeleSunevent(EasySwitchControl consoleControl, string neuronID)
        {
            // Only a scheduled run whose start is a sun event gets a recalculated next run date;
            // for any other start type, nothing is changed.
            _log.Debug("updateSchedeleSunevent()");
            _log.Info("Checking ProcessInit: {0}", consoleControl.ProcessInit);
            if (consoleControl.ProcessInit == ControlProcessInitType.TaskSchedule)
            {
                _log.Debug("consoleControl.StartCalculation: {0}", consoleControl.StartCalculation);

                if (consoleControl.StartCalculation == ScheduleStartType.SunEvent)
                {
                    _log.Info("SunEvent found, calculating next runtime date.");

                    //Get all scheduled items for this switch;
                    PortSelectionResponse portSelectResponse = new PortSelectionResponse();

                    //Add into a list and pass to 'schedule' factory to select 'this' switch id;
                    List<DBTableEasySwitch> switches = new List<DBTableEasySwitch>();
                    _log.Debug("_repository.FileDataSwitch.Get(neuronID)): {0}", neuronID);
                    // A list with only this switch is passed to the factory, so the calculated
                    // days cover just this switch.
                    switches.Add(_repository.FileDataSwitch.Get(neuronID));

                    List<DBTableScheduleTask> schedules = new List<DBTableScheduleTask>();
                    _log.Debug("_repository.ScheduleStore.Get(consoleControl.ScheduleKey): {0}", consoleControl.ScheduleKey);
                    DBTableScheduleTask schedule = _repository.ScheduleStore.Get(consoleControl.ScheduleKey);
                    
                    // When the schedule key finds no task data, this is logged to the schedule
                    // log, the info log and the console, and the method returns without updating
                    // anything.
                    if (!schedule.HasScheduleTaskData)
                    {
                        var scheduleMessage = string.Format("NOT FOUND - Task Schedule: {0}", consoleControl.ScheduleKey);
                        _log.Schedule(scheduleMessage);
                        _log.Schedule("Unable to update schedule with next run date and time.");
                        _log.Info(scheduleMessage);
                        Console.WriteLine(scheduleMessage);
                        return;
                    }

                    schedules.Add(schedule);
                    _log.Debug("SunRiseSetRequest.ToString()", _repository.SunRiseSetRequest.ToString());
                    _log.Debug("calling DBTableScheduleTaskFactory().Map()... creating future schedule. (ScheduleDisplayOccurence.Combined)");
                    // Map fills portSelectResponse.ScheduleDayList with the computed future days
                    // for this task, using the Combined display mode and the sun rise/set request.
                    new DBTableScheduleTaskFactory().Map(portSelectResponse, _repository.SunRiseSetRequest, ScheduleDisplayOccurence.Combined, schedules, switches);
                    _log.Debug("portSelectResponse.ScheduleDayList.Count: {0}.", portSelectResponse.ScheduleDayList.Count);
                    if (portSelectResponse.ScheduleDayList.Count > 0)
                    {
                        DBTableScheduleTaskData data = schedule.ScheduleTaskData;
                        // The stored numbers are cast to their enum types here only to build the
                        // log message.
                        SunEventType sunEvent = (SunEventType)data.StartSunEvent;
                        SunEventDurationType startAction = (SunEventDurationType)data.StartSunEventAction;
                        // Takes the first day in list order whose scheduled time is later than
                        // now.
                        var scheduleDay = portSelectResponse.ScheduleDayList.Where(w => w.ScheduledDateTime > DateTime.Now).FirstOrDefault();
                        // Null here means every computed day is already in the past, so no next
                        // date is stored.
                        if (scheduleDay != null)
                        {
                            var message = string.Format("Next run calculation: {0} {1} {2} - start at: {3} ({2} = {4})", data.StartSunEventDuration, startAction.ToString(), sunEvent.ToString(), scheduleDay.ScheduledDateTime, scheduleDay.ActualSunCalDateTime);
                            _log.Schedule(message);
                            _log.Info(message);
                            _log.Debug("_repository.ScheduleStore.UpdateNextOn(consoleControl.ScheduleKey, scheduleDay.ScheduledDateTime)");
                            // Stores the chosen time as the next run time under the schedule key.
                            _repository.ScheduleStore.UpdateNextOn(consoleControl.ScheduleKey, scheduleDay.ScheduledDateTime);
                            _log.Debug("Execute completed - task schedule updated");
                        }
                        else
                        {
                            _log.Schedule("Next schedule calculation resut, returned a null result - which is an error as one was expected.");
                            _log.Debug("DTOScheduleDay not found (null)");
                        }
                    }
                    else
                    {
                        // An empty result is logged as an error, and the stored next run time
                        // stays unchanged.
                        string message = "Future schedule calculation return zero results - schedule is either finished or an internal error has occurred.";
                        _log.Schedule(message);
                        _log.Error("portSelectResponse.ScheduleDayList was empty and is either at the end or the schedule or an error has occurred.");
                    }
                }
            }
            else
            {
                Console.WriteLine("NeuronID: {0} - Update to smartserver cancelled as switch does not exist on the smartserver.", consoleControl.ID);
                _log.Warn("NeuronID: {0} - Update to smartserver cancelled as switch does not exist on the smartserver.", consoleControl.ID);
            }
        }
        /// <summary>
        /// A control path that sends the port values straight to the OpenLNS server and updates run
        /// times itself, without SwitchManager. It reads the record by the raw command-line ID.
        /// </summary>
        private void activateEasySwitch_Old(EasySwitchControl consoleControl)
        {
            DBTableEasySwitchFactory factTableEasySwitch = new DBTableEasySwitchFactory();
            EasySwitchFactory factSwitch = new EasySwitchFactory();

            DBTableEasySwitch dataTableEasySwitch = _repository.FileDataSwitch.Get(consoleControl.ID);
            if (string.IsNullOrEmpty(dataTableEasySwitch.NeuronID))
                throw new Exception(string.Format(ExceptionMessage.NeuronIDNotFound, consoleControl.ID));
            // The command-line values are mapped and saved before anything is sent to the server,
            // so the local record changes even if the write fails.
            factTableEasySwitch.MapPort(dataTableEasySwitch, consoleControl);
            _repository.FileDataSwitch.Save(dataTableEasySwitch);

            Console.WriteLine("Writing switch values to smart server.");

            _log.Info("Calling process to write data to smartserver.");

            // The chosen port's applied values are taken from the record, the command-line values
            // are mapped onto them, and the duration is then recalculated from the sun rise/set
            // request.
            EasySwitchPort easySwitch = factTableEasySwitch.GetPort(dataTableEasySwitch, consoleControl.Port);
            factSwitch.MapPort(easySwitch.Applied, consoleControl);
            factTableEasySwitch.UpdateDuration(easySwitch.Applied, _repository.SunRiseSetRequest);

            // A sun-event duration with a failed sun calculation is only logged; the write to the
            // server still goes ahead.
            if (easySwitch.DurationSetting == DurationType.SunEvent && _repository.SunRiseSetRequest.HasError)
            {
                _log.Schedule("** Sun event calculation stop as either 'Latitude' or 'Longitude' not set.");
                _log.Error("Sun event error(s): {0}", string.Join("|", _repository.SunRiseSetRequest.Error));
            }

            _log.Info(factSwitch.GetSunEventPlainEnglishPhrase(easySwitch.Applied));
            _log.Schedule("Connecting to switch, passing instructions for activation.");
            // Sends the applied port values to the switch through the OpenLNS server.
            _repository.OpenLnsServer.Write(easySwitch.Applied);
            _log.Schedule(factSwitch.GetSwitchGenericDescription(easySwitch));
            // Ports A and B each update their run time and save the record again; the previous
            // status is passed as a fixed string.
            if (consoleControl.Port == A)
            {
                string previousStatus = "1";
                factTableEasySwitch.UpdateRunTime(dataTableEasySwitch, easySwitch.Applied, A, consoleControl.Turn.Equals("on", StringComparison.OrdinalIgnoreCase), previousStatus);
                _repository.FileDataSwitch.Save(dataTableEasySwitch);
            }
            if (consoleControl.Port == B)
            {
                string previousStatus = "1";
                factTableEasySwitch.UpdateRunTime(dataTableEasySwitch, easySwitch.Applied, B, consoleControl.Turn.Equals("on", StringComparison.OrdinalIgnoreCase), previousStatus);
                _repository.FileDataSwitch.Save(dataTableEasySwitch);
            }

            if (consoleControl.ProcessInit == ControlProcessInitType.TaskSchedule)
            {
                if (consoleControl.StartCalculation == ScheduleStartType.SunEvent)
                {
                    //Get current calc;
                    PortSelectionResponse portSelectResponse = new PortSelectionResponse();
                    List<DBTableEasySwitch> switches = new List<DBTableEasySwitch>();
                    switches.Add(_repository.FileDataSwitch.Get(easySwitch.Applied.NeuronID));
                    List<DBTableScheduleTask> schedules = new List<DBTableScheduleTask>();
                    DBTableScheduleTask schedule = _repository.ScheduleStore.Get(consoleControl.ScheduleKey);
                    schedules.Add(schedule);
                    // The calculation is the same as in updateSchedeleSunevent, but it uses the
                    // Multiple display mode and skips the check for missing task data.
                    new DBTableScheduleTaskFactory().Map(portSelectResponse, _repository.SunRiseSetRequest, ScheduleDisplayOccurence.Multiple, schedules, switches);
                    if (portSelectResponse.ScheduleDayList.Count > 0)
                    {
                        DBTableScheduleTaskData data = schedule.ScheduleTaskData;
                        SunEventType sunEvent = (SunEventType)data.StartSunEvent;
                        SunEventDurationType startAction = (SunEventDurationType)data.StartSunEventAction;
                        // Takes the first computed day later than now; when there is none, no next
                        // run time is stored and nothing is logged.
                        var scheduleDay = portSelectResponse.ScheduleDayList.Where(w => w.ScheduledDateTime > DateTime.Now).FirstOrDefault();
                        if (scheduleDay != null)
                        {
                            var message = string.Format("Next run calculation: {0} {1} {2} - start at: {3} ({2} = {4})", data.StartSunEventDuration, startAction.ToString(), sunEvent.ToString(), scheduleDay.ScheduledDateTime, scheduleDay.ActualSunCalDateTime);
                            _log.Schedule(message);
                            _log.Info(message);
                            _repository.ScheduleStore.UpdateNextOn(consoleControl.ScheduleKey, scheduleDay.ScheduledDateTime);
                        }
                    }
                }
            }
            else
            {
                Console.WriteLine("NeuronID: {0} - Update to smartserver cancelled as switch does not exist on the smartserver.", consoleControl.ID);
                _log.Warn("NeuronID: {0} - Update to smartserver cancelled as switch does not exist on the smartserver.", consoleControl.ID);
            }
        }
    }
}
