/*
 * Coordinates the device-control operations of the app by holding one set of repositories: the
 * smart-server connection, the system-settings store, the local switch cache, the scheduler and
 * the log files. It also keeps one shared sunrise/sunset request and response. Callers use it to
 * sync the local switch cache with the server, run an emergency shutoff, copy runtime settings
 * onto switch ports, record app-update status, and discover, install or re-add devices. Progress
 * from these operations goes out through the SendToClient event. Long server calls attach
 * Settings_ReloadDeviceEvent to an OpenLnsSettings object so server events are forwarded to
 * clients, and they detach it in finally blocks. Repositories can be replaced at runtime by
 * ChangeToMockRepositories, which then reloads the coordinates, because later calls read through
 * the properties and not through cached instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using DRASANEX.Data;
using DRASANEX.Domain;
using DRASANEX.App.Manager;
using DRASANEX.Domain.Events;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.Managers;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Web.DTO;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.CrossCutter.Noaa;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Data.Mock;

namespace DRASANEX.App
{
    /// <summary>
    /// Shared between callers as the single access point to the repositories; only the
    /// OpenLnsServer is disposed when this object is disposed.
    /// </summary>
    public class SharedApplicationRepository : IDisposable
    {
        /// <summary>
        /// Logger tied to this type, created once in the main constructor.
        /// </summary>
        private LogService _log;
        /// <summary>
        /// Event log handed to the server repository before it connects, both in Connect and when
        /// real repositories are restored.
        /// </summary>
        private EventLog _systemLog;
        /// <summary>
        /// Read only by ChangeToMockRepositories(false): when true, a do-nothing server repository
        /// is installed instead of a real one being created and connected.
        /// </summary>
        public bool ExcludeOpenLns = false;

        /// <summary>
        /// Setters are private so the repositories change only through the constructors or
        /// ChangeToMockRepositories; callers always see the current instance.
        /// </summary>
        public IOpenLnsRepository OpenLnsServer { get; private set; }
        public IFileDataRepository FileDataStore { get; private set; }
        public IFileDataSwitchRepository FileDataSwitch { get; private set; }
        public ISchedulerRepository ScheduleStore { get; private set; }
        public ILogFileRepository LogFiles { get; private set; }
        /// <summary>
        /// Latitude and longitude are written here by SunriseSunsetUpdateLatLon; when the settings
        /// lack them, each refresh adds one more entry to its Error list and leaves the previous
        /// coordinates in place.
        /// </summary>
        public SunRiseSetRequest SunRiseSetRequest { get; private set; }
        /// <summary>
        /// Filled by the parameterless SunriseSunsetCal; the overload that takes a response writes
        /// elsewhere and leaves this one untouched.
        /// </summary>
        public SunRiseSetResponse SunRiseSetResponse { get; private set; }

        /// <summary>
        /// Main constructor that the other two chain to; it stores every dependency before anything
        /// reads from them.
        /// </summary>
        public SharedApplicationRepository(
            IOpenLnsRepository openLnsServer
            , IFileDataRepository fileDataStore
            , IFileDataSwitchRepository fileDataSwitch
            , ISchedulerRepository scheduleStore
            , ILogFileRepository logfile
            , EventLog systemLog)
        {
            OpenLnsServer = openLnsServer;
            FileDataStore = fileDataStore;
            FileDataSwitch = fileDataSwitch;
            ScheduleStore = scheduleStore;
            LogFiles = logfile;
            _systemLog = systemLog;
            _log = new LogService(this.GetType());

            // Both sun objects must exist before SunriseSunsetUpdateLatLon runs, since it writes
            // into SunRiseSetRequest and reads settings through FileDataStore assigned above.
            SunRiseSetRequest = new SunRiseSetRequest();
            SunRiseSetResponse = new SunRiseSetResponse();
            SunriseSunsetUpdateLatLon();

            // Set after the coordinate load; callers may switch it on later through the public
            // setter.
            IsUnitTest = false;
            _log.Info("SharedApplicationRepository - Created.");
        }

        /// <summary>
        /// Same wiring as the main constructor, with a fresh EventLog supplied for server logging.
        /// </summary>
        public SharedApplicationRepository(
              IOpenLnsRepository openLnsServer
            , IFileDataRepository fileDataStore
            , IFileDataSwitchRepository fileDataSwitch
            , ISchedulerRepository scheduleStore
            , ILogFileRepository logfile)
            : this(openLnsServer, fileDataStore, fileDataSwitch, scheduleStore, logfile, new EventLog())
        {

        }

        /// <summary>
        /// Builds the real, non-mock repository for each role and uses the caller's event log.
        /// </summary>
        public SharedApplicationRepository(EventLog systemLog)
            : this(
                  new OpenLnsServerRepository()
                , new FileDataRepository()
                , new FileDataSwitchRepository()
                , new SchedulerRepository()
                , new LogFileRepository()
                , systemLog
            )
        { }

        public bool IsUnitTest { get; set; }

        public EventLog SystemLog
        {
            get { return _systemLog; }
        }

        /// <summary>
        /// Raised by BroadcastMessageToClients; with no subscribers, messages are silently dropped.
        /// </summary>
        public event EventHandler<MessageResponseArgs> SendToClient;

        /// <summary>
        /// Releases only the server connection; the file-based repositories are left as they are.
        /// </summary>
        public void Dispose()
        {
            OpenLnsServer.Dispose();
        }

        /// <summary>
        /// Connects only when the server repository reports it is not connected, passing the event
        /// log first so the connection attempt can log to it; IsAvailable runs on every call, new
        /// connection or not.
        /// </summary>
        public void Connect()
        {
            if (!OpenLnsServer.Connected())
            {
                OpenLnsServer.SetSytemLogging(_systemLog);
                OpenLnsServer.Connect(null);
            }
            //Check if in Operation Mode
            OpenLnsServer.IsAvailable();
        }

        /// <summary>
        /// Reconciles the local switch cache with the switches the smart server reports. If reading
        /// from the server throws, it records a process step, logs the error and returns before any
        /// local record is changed. It then soft-deletes cached switches the server lacks and adds
        /// or reactivates the ones it has. At the end it saves every cached record. AddProcessStep
        /// and AddWarning return the text they record, which is why their results are passed
        /// straight into the logger.
        /// </summary>
        public void SyncSwitchDataOnDiskToServer(BaseResponse response)
        {
            _log.Info(response.AddProcessStep("Syncing switch on smart server to local cache."));
            List<DBTableEasySwitch> switchListOnDisk = FileDataSwitch.GetEasySwitches();
            _log.Debug("Number of files found: {0}", switchListOnDisk.Count);

            // Starts as an empty list so the later count and loops have a valid list even before
            // the server call.
            List<EasySwitchPortApplied> switchFoundOnServerList = new List<EasySwitchPortApplied>();
            _log.Debug("Calling to get all active switches from smart server.");
            try
            {
                switchFoundOnServerList = OpenLnsServer.GetAll();
            }
            catch (Exception ex)
            {
                response.AddProcessStep("No smartserver connection found.");
                _log.Error("Smartserver error: {0}", ex.Message);
                return;
            }

            _log.Debug("Number switches found: {0}", switchFoundOnServerList.Count);

            // The per-file step logged below reads "OnSmartServer = false" for every cached
            // record, whether or not it is then marked deleted.
            _log.Info(response.AddProcessStep("Marking all local cache switches as NeuronID not found"));
            foreach (DBTableEasySwitch file in switchListOnDisk)
            {
                _log.Info(response.AddProcessStep("NeuronID: {0}, OnSmartServer = false", file.NeuronID));
                // groups live in the local cache only
                if (!file.IsDeleted && file.PortA.Use != PortUseType.Group.ToString() && !switchFoundOnServerList.Any(w => w.NeuronID == file.NeuronID))
                {
                    file.IsDeleted = true;
                    // DeletedOn uses local time; ReaddAllSwitches later resets it to
                    // DateTime.MinValue.
                    file.DeletedOn = DateTime.Now;
                    _log.Info(response.AddProcessStep(response.AddWarning("NeuronID: {0}, does not existing on the smart server.", file.NeuronID)));
                }
            }

            // One factory instance maps every new server switch into a fresh cache record.
            DBTableEasySwitchFactory switchFactory = new DBTableEasySwitchFactory();
            foreach (EasySwitchPortApplied switchRead in switchFoundOnServerList)
            {
                _log.Info(response.AddProcessStep("NeuronID: {0} found on sever.", switchRead.NeuronID));
                // Matches on NeuronID; if the cache holds duplicates, only the first one is
                // reconciled here.
                DBTableEasySwitch switchOnDisk = switchListOnDisk.Where(w => w.NeuronID == switchRead.NeuronID).FirstOrDefault();
                if (switchOnDisk == null)
                {
                    _log.Info(response.AddProcessStep("Switch does not exist, adding to local cache."));
                    DBTableEasySwitch newEasySwitch = new DBTableEasySwitch();
                    switchFactory.NewEasySwitchMap(newEasySwitch, switchRead);
                    // New records are saved at once and are not part of switchListOnDisk, so the
                    // final save loop does not write them again.
                    FileDataSwitch.Save(newEasySwitch);
                }
                else
                {
                    if (switchRead.NeuronID.Equals(switchOnDisk.NeuronID))
                    {
                        // A matched record is undeleted, and the server record's status is forced
                        // to Active, so the StatusValue copied below ends up as Active for every
                        // matched switch.
                        switchOnDisk.IsDeleted = false;
                        switchRead.Status = EasySwitchPortData.StatusDictionaryType.Active.ToString();
                        _log.Info(response.AddProcessStep("NeuronID: {0}, reactivated.", switchOnDisk.NeuronID));
                    }
                    else
                    {
                        switchOnDisk.IsDeleted = true;
                        switchOnDisk.DeletedOn = DateTime.Now;
                        _log.Info(
                            response.AddProcessStep(
                                response.AddWarning("NeuronID: {0}, does not existing on the smart server.", switchOnDisk.NeuronID)
                            )
                        );
                    }
                    // The cache record takes its status string from the server record; for a
                    // reactivated switch this is the Active value set just above.
                    switchOnDisk.StatusValue = switchRead.Status;
                }
            }

            // Writes back every cached record, changed or not, so the deletions and reactivations
            // made in memory above are persisted.
            foreach (DBTableEasySwitch file in switchListOnDisk)
            {
                FileDataSwitch.Save(file);
            }
        }

        /// <summary>
        /// Reads the live output data points for one device port from the server, merges them into
        /// the cached record through the factory, and returns the record mapped as a table row for
        /// that port. The merged record is not saved here, so the cache on disk keeps its earlier
        /// values.
        /// </summary>
        public DTODataTableRow_EasySwitch GetEasySwitchOutPutDataPoints(AjaxRefreshSwitchDataRequest request)
        {
            DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();
            EasySwitchPortApplied result = OpenLnsServer.ReadOutDataPoints(request.DeviceID, request.PortID);
            DBTableEasySwitch dataOnDisk = FileDataSwitch.Get(request.DeviceID);
            factory.UpdateOutputDataPoint(dataOnDisk, result);
            // The request's integer PortID is cast straight to PortSelectionList, so it must hold
            // a value of that enum for the right port to be mapped.
            return factory.Map_To_DTODataTableRow_EasySwitch(dataOnDisk, (PortSelectionList)request.PortID);
        }

        /// <summary>
        /// Swaps the server, settings and switch-cache repositories between mock and real
        /// implementations; ScheduleStore and LogFiles are never replaced. The current server is
        /// disposed first in both branches. When value is false, ExcludeOpenLns picks a do-nothing
        /// server; otherwise a new real server gets the event log and connects straight away.
        /// </summary>
        public void ChangeToMockRepositories(bool value)
        {
            if (value)
            {
                OpenLnsServer.Dispose();

                OpenLnsServer = new OpenLnsServerRepositoryMock();
                FileDataStore = new FileDataRepositoryMock();
                FileDataSwitch = new FileDataSwitchRepositoryMock();
            }
            else
            {
                OpenLnsServer.Dispose();
                if (this.ExcludeOpenLns)
                {
                    OpenLnsServer = new OpenLnsServerRepositoryDoNothing();
                }
                else
                {
                    OpenLnsServer = new OpenLnsServerRepository();
                    OpenLnsServer.SetSytemLogging(_systemLog);
                    OpenLnsServer.Connect(null);
                }

                FileDataStore = new FileDataRepository();
                FileDataSwitch = new FileDataSwitchRepository();
            }

            //Reload Sunrise-Sunset 
            SunriseSunsetUpdateLatLon();
        }

        /// <summary>
        /// Reports true as soon as any one of the three checked repositories matches its mock type;
        /// all three must be real for false.
        /// </summary>
        public bool UsingMockRepositories
        {
            get
            {
                bool server = this.OpenLnsServer is SmartServerRepositoryMock;
                bool fileData = this.FileDataStore is FileDataRepositoryMock;
                bool switchData = this.FileDataSwitch is FileDataSwitchRepositoryMock;

                if (server) return true;
                if (fileData) return true;
                if (switchData) return true;

                return false;
            }
        }

        /// <summary>
        /// Reads the settings from the store on every access rather than caching the flag, so a
        /// change saved to the store shows up on the next read.
        /// </summary>
        public bool CheckForDemoMode
        {
            get
            {
                return FileDataStore.Get().InDemoMode;
            }
        }

        /// <summary>
        /// Recalculates the total run duration of each grouped switch that is not currently running
        /// and saves it on port A. Switches that are deleted, have no groups, or whose port A
        /// RunTimeTurnOff still marks it active are left unchanged.
        /// </summary>
        public void ReCalculateGroupsDuration()
        {
            _log.Info("SharedApplicationRepository.ReCalculateGroupsDuration");

            DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();
            List<DBTableEasySwitch> switchActiveList = FileDataSwitch.GetActiveEasySwitches();
            SunRiseSetRequest request = new SunRiseSetRequest();

            // Ordering is applied only for three or more switches. OrderBy is stable, so the
            // inactive switches X and Z in the list X, Y (active), Z come out as Y, X, Z.
            if (switchActiveList.Count > 2)
            {
                switchActiveList = switchActiveList.OrderBy(
                        o => (o.IsEitherPortActive ? 1 : 2) //when either port is active
                ).ToList();
            }

            foreach (DBTableEasySwitch activeEasySwitchDB in switchActiveList)
            {
                if (activeEasySwitchDB.IsDeleted == false //is not deleted
                    && activeEasySwitchDB.Group.HasGroups
                    && ConversionHelpers.IsSwitchActive(activeEasySwitchDB.PortA.Applied.RunTimeTurnOff) == false //is NOT running
                )
                {
                    SwitchIdentification switchId = new SwitchIdentification();
                    // Group runtimes are always keyed to port A of the owning switch.
                    switchId.SetNeuronPortId(activeEasySwitchDB.NeuronID, (int)PortSelectionList.A);
                    initaliseGroup(switchId, activeEasySwitchDB);
                }
            }

        }

        /// <summary>
        /// For any functionality other than ActTogetherAsSingleGroup, runs a RunTimeCalculator over
        /// the group starting from the current UTC time. It then stores the total as a
        /// Duration-type value on port A, converted to smart-server time, and saves the switch.
        /// ActTogetherAsSingleGroup switches are left untouched. The calculator is given this
        /// repository so it can reach the same stores.
        /// </summary>
        void initaliseGroup(SwitchIdentification _switchId, DBTableEasySwitch _activeEasySwitchDB)
        {
            DBTableGroup group = _activeEasySwitchDB.Group;
            GroupFunctionalityType functionality = ConversionHelpers.ParseEnum<GroupFunctionalityType>(group.Functionality);

            group.Groups
                .OrderBy(o => o.Sequence)
                .ToList();

            RunTimeCalculator rtc = new RunTimeCalculator(this);
            DateTime startingDateTime = DateTime.UtcNow;

            if (functionality != GroupFunctionalityType.ActTogetherAsSingleGroup)
            {
                rtc.Calculate(_switchId, group, startingDateTime);
                _activeEasySwitchDB.PortA.Duration_Type = DurationType.Duration.ToString();
                _activeEasySwitchDB.PortA.Duration = DateTimeHelper.ConvertToSmartServerTime(rtc.TotalRunTime);
                FileDataSwitch.Save(_activeEasySwitchDB);
            }

        }

        /// <summary>
        /// Turns off every active switch. The first pass filters out deleted switches and switches
        /// with groups. A grouped switch is never reset on the server, but if its port A is
        /// running, it is marked off locally and saved. The second pass resets each remaining
        /// switch on the server, records LastOnStatus, and marks any running port A or B off
        /// locally. Clients get a message before and after each reset and one final Completed
        /// message.
        /// </summary>
        public void EmergencyShutOff()
        {
            _log.Info("Emergency Shutoff - Activated");
            _log.Schedule("Emergency Shutoff - Activated");

            bool isOneActive = false;
            MessageFactory messageFactory = new MessageFactory();
            DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();
            List<DBTableEasySwitch> switchActiveList = FileDataSwitch.GetActiveEasySwitches();

            List<DBTableEasySwitch> lookingForServerSwitchList = new List<DBTableEasySwitch>();
            SunRiseSetRequest request = new SunRiseSetRequest();

            // Reassigned after filtering so progress reads against the switches actually reset:
            // with 5 active switches, one of them deleted and one grouped, clients see "1 of 3",
            // "2 of 3" and "3 of 3".
            int orginalCount = switchActiveList.Count;
            int current = 1;

            //Ordering by switches open first in hopes we receive responses back quicker
            if (orginalCount > 2)
            {
                switchActiveList = switchActiveList.OrderBy(
                        o => (o.IsEitherPortActive ? 1 : 2) //when either port is active
                ).ToList();
            }

            KillSwitchResponse response;

            foreach (DBTableEasySwitch activeEasySwitchDB in switchActiveList)
            {
                //Skip if deleted
                if (activeEasySwitchDB.IsDeleted)
                {
                    _log.Debug("Skipping NeuronID '{0}' marked as Deleted.", activeEasySwitchDB.NeuronID);
                    continue;
                }

                // Skip if has has one or more groups, because groups need to be handled differently
                bool hasGroups = false;
                // A switch counts as grouped when it has group members, or when it has none but
                // its Functionality is neither "-1" nor parses to NotSet.
                if (activeEasySwitchDB.Group != null)
                {
                    if (activeEasySwitchDB.Group.HasGroups)
                    {
                        hasGroups = true;
                    }
                    else if (
                        activeEasySwitchDB.Group.Functionality != "-1" &&
                        activeEasySwitchDB.Group.FunctionalityEnum != GroupFunctionalityType.NotSet)
                    {
                        hasGroups = true;
                    }
                }

                if (hasGroups)
                {
                    if (ConversionHelpers.IsSwitchActive(activeEasySwitchDB.PortA.Applied.RunTimeTurnOff))
                    {
                        // The previous status is captured before it is overwritten, because
                        // UpdateRunTime is given both the new Off state and the old status.
                        var tempOld = activeEasySwitchDB.PortA.Applied.Status;
                        activeEasySwitchDB.PortA.Applied.Status = SwitchState.EA_Activity_Off.ToString();
                        EasySwitchPort port = factory.GetPort(activeEasySwitchDB, PortSelectionList.A);
                        factory.UpdateDuration(port.Applied, request);
                        factory.UpdateRunTime(activeEasySwitchDB, port.Applied, PortSelectionList.A, false, tempOld);
                        this.FileDataSwitch.Save(activeEasySwitchDB);
                    }

                    _log.Info("Skipping NeuronID '{0}', has groups and will not be actioned.", activeEasySwitchDB.NeuronID);
                    continue;
                }

                // Only non-deleted, ungrouped switches reach the server reset pass.
                lookingForServerSwitchList.Add(activeEasySwitchDB);
            }

            orginalCount = lookingForServerSwitchList.Count;
            foreach (DBTableEasySwitch activeEasySwitchDB in lookingForServerSwitchList)
            {
                string neuronId = activeEasySwitchDB.NeuronID;

                response = new KillSwitchResponse(neuronId);

                try
                {
                    // Sent before the reset call so clients see which switch is being worked on
                    // while the server call blocks.
                    response.DisplayMessage = string.Format("{0} of {1}, Calling reset, please wait.", current, orginalCount);
                    BroadcastMessageToClients(messageFactory.KillSwitch(response));
                    _log.Debug("Sending reset to NeuronId: {0}", neuronId);
                    OpenLnsServer.Reset(neuronId);
                    response.DisplayMessage = "Reset Completed.";

                    // LastOnStatus "0" records a successful reset on both ports; the catch block
                    // sets "1" when the reset threw.
                    activeEasySwitchDB.PortA.LastOnStatus = "0";
                    activeEasySwitchDB.PortB.LastOnStatus = "0";
                }
                catch (Exception ex)
                {
                    // Only the text before the first '(' is shown to clients: "Timeout (code 5)"
                    // becomes "Timeout ".
                    response.AddError(ex.Message.Split(new char[] { '(' }, 2).First());
                    _log.Error("Error reseting switch: {0} - {1}", neuronId, ex.Message);
                    activeEasySwitchDB.PortA.LastOnStatus = "1";
                    activeEasySwitchDB.PortB.LastOnStatus = "1";
                }
                finally
                {
                    // Runs for success and failure alike, so clients get exactly one outcome
                    // message per switch on top of the progress message.
                    BroadcastMessageToClients(messageFactory.KillSwitch(response));
                }

                // Set before the port checks, so the Save below runs for every switch in this
                // pass, which also persists the LastOnStatus values written above.
                isOneActive = true;

                // The local turn-off runs whether or not the server reset succeeded; a failure
                // here is logged and the loop moves on to the next switch.
                try
                {
                    if (ConversionHelpers.IsSwitchActive(activeEasySwitchDB.PortA.Applied.RunTimeTurnOff))
                    {
                        isOneActive = true;

                        var tempOld = activeEasySwitchDB.PortA.Applied.Status;
                        activeEasySwitchDB.PortA.Applied.Status = SwitchState.EA_Activity_Off.ToString();
                        EasySwitchPort port = factory.GetPort(activeEasySwitchDB, PortSelectionList.A);
                        factory.UpdateDuration(port.Applied, request);
                        factory.UpdateRunTime(activeEasySwitchDB, port.Applied, PortSelectionList.A, false, tempOld);

                        _log.Info("File data updated - NeuronID: {0} / PortA - turned off", port.NeuronID);
                    }

                    if (ConversionHelpers.IsSwitchActive(activeEasySwitchDB.PortB.Applied.RunTimeTurnOff))
                    {
                        isOneActive = true;

                        var tempOld = activeEasySwitchDB.PortB.Applied.Status;
                        activeEasySwitchDB.PortB.Applied.Status = SwitchState.EA_Activity_Off.ToString();
                        EasySwitchPort port = factory.GetPort(activeEasySwitchDB, PortSelectionList.B);
                        factory.UpdateDuration(port.Applied, request);
                        factory.UpdateRunTime(activeEasySwitchDB, port.Applied, PortSelectionList.B, false, tempOld);

                        _log.Info("File data updated - NeuronID: {0} / PortB - turned off", port.NeuronID);
                    }

                    if (isOneActive)
                    {
                        FileDataSwitch.Save(activeEasySwitchDB);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Error saving switch data.  NeuronId: {0} - {1}", neuronId, ex.Message);
                }

                current++;
            }

            // An empty NeuronID with Completed set marks the end of the whole shutoff for clients.
            response = new KillSwitchResponse("");
            response.Completed = true;
            BroadcastMessageToClients(messageFactory.KillSwitch(response));

            _log.Info("Emergency Shutoff - Finished");
            _log.Schedule("Emergency Shutoff - Completed.");
        }

        internal void RemoveNetwork()
        {
        }

        /// <summary>
        /// Refreshes the coordinates from settings, then calculates into the shared
        /// SunRiseSetResponse.
        /// </summary>
        public void SunriseSunsetCal()
        {
            SunriseSunsetUpdateLatLon();
            SunRiseSetEngine engine = new SunRiseSetEngine();
            engine.Calculate(SunRiseSetRequest, SunRiseSetResponse);
        }

        /// <summary>
        /// Same calculation as the overload above, but the caller's response object receives the
        /// result.
        /// </summary>
        public void SunriseSunsetCal(SunRiseSetResponse response)
        {
            SunriseSunsetUpdateLatLon();
            SunRiseSetEngine engine = new SunRiseSetEngine();
            engine.Calculate(SunRiseSetRequest, response);
        }

        /// <summary>
        /// Copies the stored latitude and longitude into SunRiseSetRequest. If the settings report
        /// them as unset, only an error is added and the old values stay. Each string is parsed
        /// with double.TryParse under the current culture; text that fails to parse, such as "abc",
        /// leaves that coordinate at 0.
        /// </summary>
        public void SunriseSunsetUpdateLatLon()
        {
            _log.Debug("SunriseSunsetUpdateLatLon");
            DBTableSystemSettings dataToRestore = FileDataStore.Get();

            if (dataToRestore.HasLatituedLonitude == false)
            {
                _log.Info("Latitude or Longitude has not been set.");
                SunRiseSetRequest.Error.Add("Latitude or Longitude has not been set.");
            }
            else
            {
                double latitude = 0;
                double.TryParse(dataToRestore.Latitued, out latitude);
                SunRiseSetRequest.Latitude = latitude;

                double longitude = 0;
                double.TryParse(dataToRestore.Longituded, out longitude);
                SunRiseSetRequest.Longitude = longitude;

                _log.Debug("SunRiseSetRequest: Latitude/Longitude = {0}/{1}", latitude, longitude);
            }

        }

        /// <summary>
        /// Copies runtime settings onto the applied record of one port (A or B) of the cached
        /// switch and saves the whole switch. The source is the matching port of dataToBeApplied,
        /// or the same stored port when none is given. A null switchId returns without doing
        /// anything. The switch is looked up in the cache by NeuronId, so it must already exist
        /// there.
        /// </summary>
        public void ApplySettingDataToPort(SwitchIdentification switchId, DBTableEasySwitch dataToBeApplied = null)
        {
            if (switchId == null)
            {
                return;
            }

            DBTableEasyPortApplied portDataToChange = null;
            DBTableEasyPort portDataToBeApplied = null;
            DBTableEasyPort portDataOrginal = null;

            DBTableEasySwitch switchOnDisk = FileDataSwitch.Get(switchId.NeuronId);
            string tempVoltage = null;
            // Default only; both port branches overwrite it with the stored port's Dimming.
            string tempDim = "100";

            // Only ports A and B are handled; the target, source and original port are all chosen
            // here.
            if (switchId.PortType == PortSelectionList.A)
            {
                portDataToChange = switchOnDisk.PortA.Applied;
                tempVoltage = switchOnDisk.PortA.Voltage;
                tempDim = switchOnDisk.PortA.Dimming;
                portDataOrginal = switchOnDisk.PortA;
                if (dataToBeApplied == null)
                {
                    portDataToBeApplied = portDataOrginal;
                }
                else
                {
                    portDataToBeApplied = dataToBeApplied.PortA;
                }
            }
            else if (switchId.PortType == PortSelectionList.B)
            {
                portDataToChange = switchOnDisk.PortB.Applied;
                tempVoltage = switchOnDisk.PortB.Voltage;
                tempDim = switchOnDisk.PortB.Dimming;
                portDataOrginal = switchOnDisk.PortB;

                if (dataToBeApplied == null)
                {
                    portDataToBeApplied = portDataOrginal;
                }
                else
                {
                    portDataToBeApplied = dataToBeApplied.PortB;
                }
            }

            // The applied record always carries the cached switch's NeuronID and Description,
            // whatever the source of the settings.
            portDataToChange.NeuronId = switchOnDisk.NeuronID;
            portDataToChange.Description = switchOnDisk.Description;

            // Enforcing Changing of destination Dual operation -only
            if ((switchId.PortType == PortSelectionList.B &&
                dataToBeApplied != null &&
                dataToBeApplied.Group.HasGroups))
            {
                // When port B is the target and the source switch's groups act together as a
                // single group, port B takes its settings from the source's port A.
                GroupFunctionalityType f = ConversionHelpers.ParseEnum<GroupFunctionalityType>(dataToBeApplied.Group.Functionality);
                if (f == GroupFunctionalityType.ActTogetherAsSingleGroup)
                {
                    portDataToChange = switchOnDisk.PortB.Applied;
                    portDataToBeApplied = dataToBeApplied.PortA;
                }
            }

            // Used only in the log line below to show where the settings came from.
            SwitchIdentification originalSwitchId = switchId;

            if (dataToBeApplied != null)
            {
                // If the virtual data for the switch if given than use that, base on the PortId
                SwitchIdentification tempSwitchId = new SwitchIdentification();
                tempSwitchId.SetNeuronPortId(dataToBeApplied.NeuronID, switchId.PortType);
                originalSwitchId = tempSwitchId;

                // A source with no NeuronID is a virtual switch. Any blank field on its port is
                // filled from the stored port, so the copy below does not blank out real values;
                // for example, an empty Duration takes the stored port's Duration. These
                // assignments change the caller's dataToBeApplied object itself.
                if (string.IsNullOrEmpty(dataToBeApplied.NeuronID) && portDataOrginal != null)
                {
                    _log.Info("Copy Runtime settings for virtual port");
                    if (string.IsNullOrEmpty((portDataToBeApplied.Voltage)))
                    {
                        portDataToBeApplied.Voltage = portDataOrginal.Voltage;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.Dimming)))
                    {
                        portDataToBeApplied.Dimming = portDataOrginal.Dimming;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.Duration)))
                    {
                        portDataToBeApplied.Duration = portDataOrginal.Duration;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.Cycle_ON)))
                    {
                        portDataToBeApplied.Cycle_ON = portDataOrginal.Cycle_ON;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.Cycle_OFF)))
                    {
                        portDataToBeApplied.Cycle_OFF = portDataOrginal.Cycle_OFF;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.Cycle)))
                    {
                        portDataToBeApplied.Cycle = portDataOrginal.Cycle;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.MaxDuration_Override)))
                    {
                        portDataToBeApplied.MaxDuration_Override = portDataOrginal.MaxDuration_Override;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.MaxDuration)))
                    {
                        portDataToBeApplied.MaxDuration = portDataOrginal.MaxDuration;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.Dimming_Type)))
                    {
                        portDataToBeApplied.Dimming_Type = portDataOrginal.Dimming_Type;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.Duration_Type)))
                    {
                        portDataToBeApplied.Duration_Type = portDataOrginal.Duration_Type;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.Duration_TurnOffAt)))
                    {
                        portDataToBeApplied.Duration_TurnOffAt = portDataOrginal.Duration_TurnOffAt;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.SunEvent_Duration)))
                    {
                        portDataToBeApplied.SunEvent_Duration = portDataOrginal.SunEvent_Duration;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.SunEvent_DurationType)))
                    {
                        portDataToBeApplied.SunEvent_DurationType = portDataOrginal.SunEvent_DurationType;
                    }

                    if (string.IsNullOrEmpty((portDataToBeApplied.SunEvent_Type)))
                    {
                        portDataToBeApplied.SunEvent_Type = portDataOrginal.SunEvent_Type;
                    }

                }
            }

            _log.Info("Runtime settings applied to this {0}, where from this {1}.", switchId.ToString(), originalSwitchId.ToString());

            // After the runtime fields are copied, Voltage and Dimming are set back to the stored
            // port's own values captured earlier, so these two never come from the source.
            portDataToChange.SetRuntimeData(portDataToBeApplied);
            portDataToChange.Voltage = tempVoltage;
            portDataToChange.Dimming = tempDim;

            // Relay and pump ports always run at full output: a stored Dimming of "40" becomes
            // "100", with dimming type EA_Dim_A.
            if (portDataToBeApplied.PortUse == PortUseType.TwelveVoltDcRelay)
            {
                portDataToChange.Dimming = "100";
                portDataToChange.Dimming_Type = DimmingType.EA_Dim_A.ToString();
            }

            if (portDataToBeApplied.PortUse == PortUseType.Pump)
            {
                portDataToChange.Dimming = "100";
                portDataToChange.Dimming_Type = DimmingType.EA_Dim_A.ToString();
            }

            // Saves the whole cached switch, so both ports' applied data are written together.
            FileDataSwitch.Save(switchOnDisk);
        }

        /// <summary>
        /// Applies all Switch settings, including Group &amp; Diverters for the given switch
        /// </summary>
        /// <param name="switchId"></param>
        public void ApplySettingData(SwitchIdentification switchId, DBTableEasySwitch dataToBeApplied = null)
        {
            // Collects every port the settings must reach, each once, and then applies them in
            // turn through ApplySettingDataToPort. For a grouped switch these are each member port
            // in Sequence order plus that member's pump and diverter; the port named by switchId
            // is included only if it is itself a member. Without groups they are the given port
            // plus its pump and diverter. Every entry uses the same dataToBeApplied.
            Dictionary<SwitchIdentification, DBTableEasySwitch> toSetList = new Dictionary<SwitchIdentification, DBTableEasySwitch>();
            DBTableEasySwitch switchInfo = FileDataSwitch.Get(switchId.NeuronId);

            if (switchInfo.Group.HasGroups)
            {
                foreach (var group in switchInfo.Group.Groups.OrderBy(o => o.Sequence).ToList())
                {
                    SwitchIdentification groupSwitchId = group.GetId();
                    DBTableEasySwitch groupSwichInfo = FileDataSwitch.Get(groupSwitchId.NeuronId);

                    DBTableEasyPort groupPortInfo = groupSwitchId.PortType == PortSelectionList.B ? groupSwichInfo.PortB : groupSwichInfo.PortA;

                    applyPortList(toSetList, groupSwitchId, dataToBeApplied);
                    // Pump and diverter ids are built from the stored id strings; ids that are not
                    // valid are dropped by applyPortList.
                    applyPortList(toSetList, new SwitchIdentification(groupPortInfo.PumpID), dataToBeApplied);
                    applyPortList(toSetList, new SwitchIdentification(groupPortInfo.DiverterID), dataToBeApplied);
                }
            }
            else
            {
                DBTableEasyPort portInfo = switchId.PortType == PortSelectionList.B ? switchInfo.PortB : switchInfo.PortA;

                applyPortList(toSetList, switchId, dataToBeApplied);
                applyPortList(toSetList, new SwitchIdentification(portInfo.PumpID), dataToBeApplied);
                applyPortList(toSetList, new SwitchIdentification(portInfo.DiverterID), dataToBeApplied);
            }

            foreach (var item in toSetList)
            {
                ApplySettingDataToPort(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Skips invalid ids and keeps only the first entry per id, so a pump shared by several
        /// group members is applied once.
        /// </summary>
        void applyPortList(Dictionary<SwitchIdentification, DBTableEasySwitch> toSetList,
            SwitchIdentification portId, DBTableEasySwitch dataToBeApplied)
        {
            if (portId.IsValid == false)
            {
                return;
            }

            if (toSetList.ContainsKey(portId) == false)
            {
                toSetList.Add(portId, dataToBeApplied);
            }
        }

        /// <summary>
        /// Fills the update-status display fields of the response from stored settings. A null
        /// response is logged and the method returns. The last-applied text appears only when both
        /// the applied date and version are set: date A and version V give "A ( V )". Otherwise it
        /// reads "only initial installation" followed by the current version in brackets.
        /// </summary>
        public void AppUpdateInfo(AppUpdateResponse response)
        {
            if (response == null)
            {
                _log.Error("App update response was NULL.");
                return;
            }

            DBTableSystemSettings dbSystem = FileDataStore.Get();

            response.LastCheckedOn = string.Format("has never been done!");
            if (string.IsNullOrWhiteSpace(dbSystem.AppUpdateLastCheckedOn) == false)
            {
                response.LastCheckedOn = dbSystem.AppUpdateLastCheckedOn;
            }

            response.LastUpdateAppliedOn = string.Format("only initial installation ({0})", response.CurrentProductVersionNumber);
            if (string.IsNullOrWhiteSpace(dbSystem.AppUpdateLastApplied) == false && string.IsNullOrWhiteSpace(dbSystem.AppUpdateLastVersion) == false)
            {
                response.LastUpdateAppliedOn = string.Format("{0} ( {1} )", dbSystem.AppUpdateLastApplied, dbSystem.AppUpdateLastVersion);
            }

            SoftwareUpdateManager sumanager = new SoftwareUpdateManager();
            // Whether an update exists comes from comparing the running version with the stored
            // new version; HasNewUpdateOnDisk reflects the stored flag, not a check of the disk
            // here.
            response.HasNewUpdate = sumanager.NewUpdateAvailable(response.CurrentProductVersionNumber, dbSystem.AppUpdateNewVersionNumber);
            response.NewUpdateDetails = dbSystem.AppUpdateNewVersionNumber;
            response.HasNewUpdateOnDisk = dbSystem.AppUpdateNewVersionAvailable;
        }

        /// <summary>
        /// Records an update check from downloaded file contents. The last-checked time is always
        /// stamped. Non-blank contents count as an update and are parsed for the new version number
        /// and file name. If parsing throws, HasNewUpdate is cleared and the previous version
        /// fields stay. The settings are saved in every case, so the new check time persists even
        /// after a failure.
        /// </summary>
        public void AppUpdatesCheck(AppUpdateCheckRequest request, AppUpdateResponse response)
        {
            _log.Debug("Starting: AppUpdatesCheck");

            DBTableSystemSettings dbSystem = FileDataStore.Get();
            dbSystem.AppUpdateLastCheckedOn = DateTimeHelper.GetDateDisplay(DateTime.Now);

            _log.Info("Processing update file contents and saving update status to file.");
            // Blank or whitespace-only contents mean no update, and the stored version fields are
            // left as they were.
            response.HasNewUpdate = !string.IsNullOrWhiteSpace(request.FileDownLoaded);
            try
            {
                if (response.HasNewUpdate)
                {
                    _log.Debug("Parsing file contents from server.");
                    DBTableAppUpdate appFileContents = FileDataStore.ParseAppUpdateFile(request.FileDownLoaded);

                    _log.Debug("Parsing file contents from server.");
                    dbSystem.AppUpdateNewVersionNumber = appFileContents.AppUpdateNewVersionNumber;
                    dbSystem.AppUpdateNewFileName = appFileContents.AppUpdateNewFileName;
                }
                else
                {
                    _log.Warn("Downloaded file contained no data in the file.");
                }
            }
            catch (Exception ex)
            {
                _log.Error("Unable to parse downloaded file, see error message for more details. {0}", ex.Message);
                response.HasNewUpdate = false;
            }
            _log.Info(
                  "Download status, File found: {0}, settings updated with version: {1}, Remote filename: {2}, DateTime: {3}."
                , response.HasNewUpdate
                , dbSystem.AppUpdateNewVersionNumber
                , dbSystem.AppUpdateNewFileName
                , dbSystem.AppUpdateLastCheckedOn);

            _log.Debug("Saving settings to DB.");
            FileDataStore.Save(dbSystem);

            _log.Debug("Finished: AppUpdatesCheck");
        }

        /// <summary>
        /// Delivers a message to every subscriber of SendToClient with this repository as sender;
        /// nothing happens when no one subscribes.
        /// </summary>
        public void BroadcastMessageToClients(MessageResponse messageResponse)
        {
            if (SendToClient != null)
            {
                SendToClient(this, new MessageResponseArgs(messageResponse));
            }
        }

        /// <summary>
        /// Runs a firmware (XIF) upgrade through the server. Server events are forwarded to clients
        /// while it runs, tagged as FirmwareUpgrade. The "completed" message, the unsubscribe and
        /// the reset of MethodToCall all happen in finally, so they run even when UpdateXif throws;
        /// the exception then still reaches the caller.
        /// </summary>
        public void ServerUpgradeXIF(OpenLnsSettings setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException("setting");
            }

            setting.MethodToCall = HubMethodType.FirmwareUpgrade;
            setting.OpenLnsEvent += Settings_ReloadDeviceEvent;

            try
            {
                SendMessageToClientFirmwareUpgrade("Firmware upgrade - started");
                OpenLnsServer.UpdateXif(setting);
            }
            finally
            {
                SendMessageToClientFirmwareUpgrade("Firmware upgrade - comleted");
                setting.OpenLnsEvent -= Settings_ReloadDeviceEvent;
                setting.MethodToCall = HubMethodType.NotSet;
            }
        }

        /// <summary>
        /// Installs a device only through a connected real OpenLnsServerRepository, using its
        /// network settings to route progress events. With a mock, a do-nothing server or no
        /// connection, it throws before anything is added. The handler is detached in finally only
        /// when settings were found and attached.
        /// </summary>
        public void ServerInstallDevice(DTODeviceInstall deviceToInstall)
        {
            OpenLnsServerRepository lnsServerRepo = null;
            OpenLnsSettings setting = null;

            try
            {
                // Get Network Settings
                if (OpenLnsServer is OpenLnsServerRepository)
                {
                    lnsServerRepo = (OpenLnsServerRepository)OpenLnsServer;
                    if (lnsServerRepo.Connected())
                    {
                        setting = lnsServerRepo.LnsServer.Network.Settings;
                    }
                }

                if (setting == null)
                {
                    throw new Exception("Device settings not found and installation process has been stopped.");
                }

                setting.MethodToCall = HubMethodType.DeviceInstallation;
                setting.OpenLnsEvent += Settings_ReloadDeviceEvent;
                OpenLnsServer.Add(deviceToInstall);
            }
            finally
            {
                if (setting != null)
                {
                    setting.OpenLnsEvent -= Settings_ReloadDeviceEvent;
                    setting.MethodToCall = HubMethodType.NotSet;
                }
            }
        }

        /// <summary>
        /// Re-adds every active switch without groups to the server. Each such cached record is
        /// first marked active and undeleted, with DeletedOn reset to MinValue, and saved; then the
        /// server receives the list of NeuronIDs. Errors are logged and sent to clients, not
        /// rethrown. Because records are saved before the server call, they stay marked active even
        /// if ReaddDevices fails. The server is always reconnected in finally, including on the
        /// early return when no active switches exist.
        /// </summary>
        public void ReaddAllSwitches(OpenLnsSettings setting)
        {
            if (setting == null)
            {
                throw new ArgumentNullException("setting");
            }

            setting.MethodToCall = HubMethodType.DeviceReadd;
            setting.OpenLnsEvent += Settings_ReloadDeviceEvent;
            try
            {
                List<DBTableEasySwitch> switchListOnDisk = FileDataSwitch.GetActiveEasySwitches();
                if (switchListOnDisk.Count == 0)
                {
                    SendMessageToClientDeviceReadd("Readding Devices - There are no EasySwitch system found, firmware update has been stopped.");
                    return;
                }

                List<string> switchReadd = new List<string>();
                foreach (DBTableEasySwitch switchOnDisk in switchListOnDisk)
                {
                    if (switchOnDisk.Group.HasGroups)
                    {
                        _log.Info("Skipping NeuronID '{0}', has groups and will not be actioned.", switchOnDisk.NeuronID);
                        continue;
                    }

                    switchReadd.Add(switchOnDisk.NeuronID);
                    switchOnDisk.IsDeleted = false;
                    switchOnDisk.DeletedOn = DateTime.MinValue;
                    switchOnDisk.StatusValue = EasySwitchPortData.StatusDictionaryType.Active.ToString();
                    FileDataSwitch.Save(switchOnDisk);
                }

                OpenLnsServer.ReaddDevices(setting, switchReadd);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
                SendMessageToClientDeviceReadd(string.Format("Readding Devices - Error encounted, details: {0}", ex.Message));
            }
            finally
            {
                OpenLnsServer.Reconnect();
                setting.OpenLnsEvent -= Settings_ReloadDeviceEvent;
                setting.MethodToCall = HubMethodType.NotSet;
            }
        }

        /// <summary>
        /// Wraps a plain text message as the single process step of a new BaseResponse before
        /// routing it.
        /// </summary>
        public void SendMessageToClient(HubClassType hubClass, HubMethodType hubMethod, string message)
        {
            BaseResponse response = new BaseResponse();
            response.AddProcessStep(message);
            SendMessageToClient(hubClass, hubMethod, response);
        }

        /// <summary>
        /// Builds the routing envelope that tells clients which hub class and method should handle
        /// the response.
        /// </summary>
        public void SendMessageToClient(HubClassType hubClass, HubMethodType hubMethod, BaseResponse response)
        {
            MessageResponse messageResponse = new MessageResponse();
            messageResponse.Response = response;
            messageResponse.ClassToCall = hubClass;
            messageResponse.MethodToCall = hubMethod;
            BroadcastMessageToClients(messageResponse);
        }

        /// <summary>
        /// Routes the response to the EasySwitchHub.
        /// </summary>
        public void SendMessageToClientHub(HubMethodType hubMethod, BaseResponse response)
        {
            SendMessageToClient(HubClassType.EasySwitchHub, hubMethod, response);
        }

        /// <summary>
        /// Writes the message to the schedule log as well as sending it to clients under
        /// DeviceReadd.
        /// </summary>
        public void SendMessageToClientDeviceReadd(string message)
        {
            _log.Schedule(message);
            SendMessageToClient(HubClassType.EasySwitchHub, HubMethodType.DeviceReadd, message);
        }

        /// <summary>
        /// Writes the message to the schedule log as well as sending it to clients under
        /// FirmwareUpgrade.
        /// </summary>
        public void SendMessageToClientFirmwareUpgrade(string message)
        {
            _log.Schedule(message);
            SendMessageToClient(HubClassType.EasySwitchHub, HubMethodType.FirmwareUpgrade, message);
        }

        /// <summary>
        /// Forwards the server's own response to clients unchanged; attached only for the length of
        /// a server operation.
        /// </summary>
        void Settings_ReloadDeviceEvent(object sender, MessageResponseArgs e)
        {
            BroadcastMessageToClients(e.ServerResponse);
        }

        /// <summary>
        /// Runs device discovery with a fresh OpenLnsSettings reset to its unit-test defaults.
        /// Clients get a Discovering message before the call and a Discovered message in finally,
        /// so the second is sent even when discovery throws; the exception is rethrown to the
        /// caller.
        /// </summary>
        public void DiscoverDevices()
        {
            SendMessageToClientHub(HubMethodType.DeviceDiscovery,
                new DeviceCommonProcessResponse(DeviceStepStatusType.Discovering));
            try
            {
                OpenLnsSettings setting = new OpenLnsSettings();
                setting.ResetUnitTestDefaults();
                setting.MethodToCall = HubMethodType.DeviceDiscovery;
                setting.OpenLnsEvent += Settings_ReloadDeviceEvent;
                OpenLnsServer.DiscoverDevices(setting);
            }
            catch { throw; }
            finally
            {
                SendMessageToClientHub(HubMethodType.DeviceDiscovery,
                    new DeviceCommonProcessResponse(DeviceStepStatusType.Discovered));
            }
        }

        /// <summary>
        /// Sorts group items by Sequence and renumbers them 0, 1, 2 and so on with no gaps. The
        /// items are changed in place and the sorted list is returned. Sequences 3, 7, 7, 10 become
        /// 0, 1, 2, 3, and equal values keep their input order because OrderBy is stable. An empty
        /// list returns empty.
        /// </summary>
        public List<DBTableGroupItem> ValidateGroupListSequence(List<DBTableGroupItem> groups)
        {
            List<DBTableGroupItem> sequentialGroups = groups.OrderBy(o => o.Sequence).ToList();
            int sequenceNumber = 0;

            foreach (DBTableGroupItem group in sequentialGroups)
            {
                if (group.Sequence.Equals(sequenceNumber) == false)
                {
                    group.Sequence = sequenceNumber;
                }

                sequenceNumber++;
            }

            return sequentialGroups;
        }

        /// <summary>
        /// Returns every cached port that uses switchId as its pump, purge or diverter. A port that
        /// uses the same id in more than one role appears once per role.
        /// </summary>
        public List<EasySwitchPort> FindAllSwitchMatchingThis(SwitchIdentification switchId)
        {
            List<EasySwitchPort> foundMatchingList = new List<EasySwitchPort>();

            DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();
            List<DBTableEasySwitch> switchList = FileDataSwitch.GetEasySwitches();
            List<EasySwitchDevice> devices = factory.GetDevices(switchList);

            foreach (EasySwitchDevice device in devices)
            {
                foreach (EasySwitchPort port in device.Ports)
                {
                    if (port.HasAPump && port.PumpIdentification().Equals(switchId))
                    {
                        foundMatchingList.Add(port);
                    }
                    if (port.HasAPurge && port.PurgeIdentification().Equals(switchId))
                    {
                        foundMatchingList.Add(port);
                    }

                    if (port.HasADiverter && port.DiverterIdentification().Equals(switchId))
                    {
                        foundMatchingList.Add(port);
                    }
                }
            }

            return foundMatchingList;
        }

        /// <summary>
        /// Returns the first port whose NeuronID and port type both match toFind, searching devices
        /// and ports in list order; returns null when nothing matches.
        /// </summary>
        public EasySwitchPort FindMatchingPortData(List<EasySwitchDevice> switchList, SwitchIdentification toFind)
        {
            foreach (EasySwitchDevice device in switchList)
            {
                foreach (EasySwitchPort port in device.Ports)
                {
                    if (port.NeuronID.Equals(toFind.NeuronId))
                    {
                        if (port.Port.Equals(toFind.PortType))
                        {
                            return port;
                        }
                    }
                }
            }

            return null;
        }
    }
}
