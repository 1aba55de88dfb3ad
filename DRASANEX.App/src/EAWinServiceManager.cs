/*
 * Routes incoming service requests to command objects, sends some responses on to subscribers, and
 * runs periodic housekeeping over one shared repository. The constructor connects the repository,
 * subscribes to its SendToClient event, builds the website and console applications over that same
 * repository, and starts a repeating timer that runs the log and schedule cleanup handlers.
 * ActionRequest is the entry point. It sends website requests through a switch that picks a
 * RunThisBase subclass for each method enum value, and console requests to RunConsoleCode.
 * Responses to requests implementing IBroadcastResponse, and responses the repository raises
 * itself, both leave through the SendToClient event. Dispose unhooks the repository event and
 * releases the repository and the timer.
 */
using DRASANEX.App.Process;
using DRASANEX.App.Process.RunThis;
using DRASANEX.App.Website;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data;
using DRASANEX.Domain.Events;
using DRASANEX.Domain.Message;
using System;
using System.Collections.Generic;
using System.Timers;

namespace DRASANEX.App
{
    public class EAWinServiceManager : IDisposable
    {
        private LogService _log;

        /// <summary>
        /// The manager and both application objects share this one repository instance. It is
        /// connected in the constructor and disposed in Dispose.
        /// </summary>
        private SharedApplicationRepository _repository = null;

        /// <summary>
        /// This object serves website requests. The cleanup handlers also read their purge settings
        /// from it.
        /// </summary>
        private EAWebsiteApplication _eaWebsiteApp = null;

        private EAConsoleApplication _eaConsoleApp = null;

        /// <summary>
        /// One timer drives both cleanup handlers. They are attached to the same Elapsed event.
        /// </summary>
        private Timer _cleanLogTimer;

        /// <summary>
        /// Raised only from raiseEventToClients. That covers both broadcast website responses and
        /// responses forwarded from the repository.
        /// </summary>
        public event EventHandler<MessageResponseArgs> SendToClient;

        public EAWinServiceManager(SharedApplicationRepository repository)
        {
            _log = new LogService(this.GetType());
            _log.Debug("Service Manager - Constructor - Init");

            this._repository = repository;

            // Connect runs before the application objects are built, so they receive a repository
            // that is already connected.
            this._repository.Connect();

            // Responses the repository produces itself are forwarded to this manager's own
            // subscribers through _repository_SendToClient.
            this._repository.SendToClient += _repository_SendToClient;
            _log.Debug("Service Manager - Event: SendToClient registered");

            this._eaWebsiteApp = new EAWebsiteApplication(repository);
            this._eaConsoleApp = new EAConsoleApplication(repository);

            _cleanLogTimer = new Timer();
            // 14,400,000 ms is 4 × 60 × 60 × 1000. A System.Timers.Timer first fires one full
            // interval after it is enabled, so no cleanup runs at startup.
            _cleanLogTimer.Interval = 14400000; // 4 hours
            _cleanLogTimer.Elapsed += this.CleanLogEvent;
            // Both handlers share the Elapsed multicast delegate, so on each tick they run one
            // after the other on the timer's thread-pool thread. Log purging comes first, then
            // schedule purging.
            _cleanLogTimer.Elapsed += this.CleanScheduleTaskEvent;
            // AutoReset true makes the timer fire every four hours rather than once.
            _cleanLogTimer.AutoReset = true;
            // Setting Enabled starts the countdown.
            _cleanLogTimer.Enabled = true;

            _log.Debug("Service Manager - Constructor - Completed");

        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Unhooking comes before the repository is disposed, so repository events stop
            // reaching this manager first.
            this._repository.SendToClient -= _repository_SendToClient;

            // The application objects are only dereferenced here. No Dispose call is made on them.
            this._eaConsoleApp = null;

            this._eaWebsiteApp = null;

            this._repository.Dispose();

            this._cleanLogTimer.Dispose();

            _log.Info("Service Manager - Disposed");
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Static, so it builds its own LogService from the type instead of using the instance
        /// logger. Any exception is caught and only its message is logged.
        /// </summary>
        public static void PurgingOldActivityLog()
        {
            try
            {
                LogFileRepository.PurgingOldActivityLog();
            }
            catch (Exception ex)
            {
                new LogService(typeof(EAWinServiceManager)).Error("Purging the old activity log failed: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Works out a cutoff date from the PurgingOldLogFiles setting and asks the repository to
        /// purge log files by that date. Exceptions are caught, so a failed run does not stop later
        /// ticks.
        /// </summary>
        public void CleanLogEvent(object source, ElapsedEventArgs e)
        {
            try
            {
                _log.Info("CleanLogEvent Start");

                int daysToPurge;

                // The setting is read again on every tick, so a changed value applies at the next
                // run. A null, empty or non-numeric value fails TryParse and falls back to 14
                // days.
                if (!int.TryParse(_eaWebsiteApp.SettingsGet().PurgingOldLogFiles, out daysToPurge))
                {
                    daysToPurge = 14;
                }

                // The cutoff uses local time. For example, a setting of "30" read at noon gives a
                // cutoff of noon thirty days earlier.
                DateTime dateToDelete = DateTime.Now.AddDays(-daysToPurge);

                _repository.LogFiles.PurgingOldLogFiles(dateToDelete);

                _log.Info("CleanLogEvent End");
            }
            catch (Exception ex)
            {
                // Failures are logged at Debug level only, so they do not show at Info level.
                _log.Debug("ERROR in CleanLogEvent: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs two passes each tick. The first purges schedules older than a configured number of
        /// days. The second passes the neuron IDs of the current switches to
        /// PurgingOrphanedSchedules.
        /// </summary>
        public void CleanScheduleTaskEvent(object source, ElapsedEventArgs e)
        {
            try
            {
                _log.Info("CleanScheduleTaskEvent Start");
                _log.Info("PurgingOldSchedules");

                int daysToPurge;

                // Same parsing as CleanLogEvent, but an unparsable or missing value falls back to
                // 7 days.
                if (!int.TryParse(_eaWebsiteApp.SettingsGet().PurgingOldSchedules, out daysToPurge))
                {
                    daysToPurge = 7;
                }

                DateTime dateToDelete = DateTime.Now.AddDays(-daysToPurge);
                _repository.ScheduleStore.PurgingOldSchedules(dateToDelete);

                _log.Info("PurgingOrphanedSchedules");

                // The switch list is fetched on each run, so the ID set reflects the switches
                // present at that tick.
                var switches = _repository.FileDataSwitch.GetEasySwitches();

                List<string> neuronIdList = new List<string>();

                foreach (var neuron in switches)
                {
                    // Switches with a null or empty NeuronID are skipped. Duplicate IDs are not
                    // removed.
                    if (string.IsNullOrEmpty(neuron.NeuronID) == false)
                    {
                        neuronIdList.Add(neuron.NeuronID);
                    }
                }

                // If there are no switches, or none have a NeuronID, an empty list is passed.
                _repository.ScheduleStore.PurgingOrphanedSchedules(neuronIdList);

                _log.Info("CleanScheduleTaskEvent End");
            }
            catch (Exception ex)
            {
                _log.Debug("ERROR in CleanScheduleTaskEvent: " + ex.Message);
            }
        }

        // SERVICE REQUEST STARTING POINT
        public void ActionRequest(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            // Dispatches on ApplicationType alone. Any value other than the two handled types adds
            // an error to the response and logs it, without throwing.
            _log.Debug("Starting - ActionRequest: {0}", messageRequest.ApplicationType.ToString());

            if (messageRequest.ApplicationType == EAAppType.EAWebsiteApplication)
            {
                EAWebsiteAppMethod(messageRequest, messageResponse);
            }
            else if (messageRequest.ApplicationType == EAAppType.EAConsoleApplication)
            {
                EAConsoleAppMethod(messageRequest, messageResponse);
            }
            else
            {
                var errorMessage = "Request type not set.  Must be either a 'EAWebsiteApplication' or 'EAConsoleApplication'.";
                messageResponse.Response.AddError(errorMessage);
                _log.Error(errorMessage);
            }

            _log.Debug("Finished - ActionRequest");
        }

        public void EAConsoleAppMethod(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            // A new RunConsoleCode is built per request and given both applications. Unlike the
            // website path, no broadcast check follows.
            var runThis = new RunConsoleCode(this._eaWebsiteApp, this._eaConsoleApp);
            runThis.ExecuteThis(messageRequest, messageResponse);
        }

        public void EAWebsiteAppMethod(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            // A fresh command object is built for each request, and every one receives the shared
            // website application.
            this._log.Debug("Starting - EAWebsiteAppMethod: {0}", messageRequest.MethodToCall.ToString());

            RunThisBase runThis = null;

            // A MethodToCall with no matching case leaves runThis null. Nothing then runs and no
            // error is added, so the caller gets its response back unchanged.
            switch (messageRequest.MethodToCall)
            {
                case EAAppMethodType.GetAllEasySwitches:
                    runThis = new GetAllEasySwitchesCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.CalcalateSunriseSet:
                    runThis = new CalcalateSunriseSetCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.AppUpdateInformation:
                    runThis = new AppUpdateInformationCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.AppUpdateCheck:
                    runThis = new AppUpdateCheckCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.GroupList:
                    runThis = new GroupListCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.GroupSave:
                    runThis = new GroupSaveCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.GroupUpdate:
                    runThis = new GroupUpdateCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.GroupDelete:
                    runThis = new GroupDeleteCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.GroupPortSelectionList:
                    runThis = new GroupPortSelectionListCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.ActivateEasySwitch:
                    runThis = new ActivateEasySwitchCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.RefreshSwitchData:
                    runThis = new RefreshSwitchDataCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.UpdateSwitchData:
                    runThis = new UpdateSwitchDataCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.SyncServerSwitchesToLocalCache:
                    runThis = new SyncServerSwitchesToLocalCacheCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.UpdateEasySwitch:
                    runThis = new UpdateEasySwitchCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.PumpDiverter:
                    runThis = new PumpDiverterCode(this._eaWebsiteApp);
                    break;
         
                case EAAppMethodType.SaveGridSettings:
                    runThis = new SaveGridSettingsCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.BackupGridSettings:
                    runThis = new BackupGridSettingsCode(this._eaWebsiteApp);
                    break;
   
                case EAAppMethodType.LoadGridSettings:
                    runThis = new LoadGridSettingsCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.EmergencyShutDownAllSwitches:
                    runThis = new EmergencyShutDownAllSwitchesCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.RemoveAllSchedules:
                    runThis = new RemoveAllSchedulesCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.ActivityLogFile:
                    runThis = new ActivityLogFileCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.SystemSettingSave:
                    runThis = new SystemSettingSaveCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.SystemSettingGet:
                    runThis = new SystemSettingGetCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.AddDeleteSwitch:
                    runThis = new AddDeleteSwitchCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.GetLocalStorageFileData:
                    runThis = new GetLocalStorageFileDataCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.RemoveOldSchedules:
                    runThis = new RemoveOldSchedulesCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.BandtimeList:
                    runThis = new BandtimeListCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.BandtimeAction:
                    runThis = new BandtimeActionCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.NeuronSelectionList:
                    runThis = new NeuronSelectionListCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.ScheduleSave:
                    runThis = new ScheduleSaveCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.SchedulePortSelectionList:
                    runThis = new SchedulePortSelectionListCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.UpdateSchedule:
                    runThis = new UpdateScheduleCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.SchedulePortAction:
                    runThis = new SchedulePortActionCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.SchedulePortSelectionByDate:
                    runThis = new SchedulePortSelectionByDateCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.CheckDemoMode:
                    runThis = new CheckDemoModeCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.DeviceFirmwareUpdate:
                    // Several enum values map to classes with different names, such as
                    // DeviceFirmwareUpdate to UpdateFirmwareCode. Search by the enum case when
                    // tracing a request.
                    runThis = new UpdateFirmwareCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.DeviceReloadFromFiles:
                    runThis = new DeviceReloadCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.DeviceSystemList:
                    // DeviceSystemList maps to DeviceExistingList, whose name has no Code suffix.
                    runThis = new DeviceExistingList(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.DeviceRemoval:
                    runThis = new DeviceRemoveCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.DeviceInstallation:
                    runThis = new DeviceInstallCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.FirmwareAvailable:
                    runThis = new FirmwareAvailableCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.DeviceDiscovery:
                    runThis = new DeviceDiscoveryCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.ScheduleCheckAllOns:
                    // ScheduleCheckAllOns maps to CheckScheduleNextOnCode.
                    runThis = new CheckScheduleNextOnCode(this._eaWebsiteApp);
                    break;
                case EAAppMethodType.ScheduleTaskList:
                    runThis = new ScheduleTaskListCode(this._eaWebsiteApp);
                    break;
            }

            if (runThis != null)
            {
                // The broadcast check comes after execution, so subscribers get the response
                // already filled in. They receive the same MessageResponse object the caller
                // holds.
                runThis.ExecuteThis(messageRequest, messageResponse);

                // check to see if this request should be broadcasted.
                if (messageRequest.Request is IBroadcastResponse)
                {
                    this.raiseEventToClients(messageResponse);
                }
            }
        }

     
        // broadcast responses to all consumers
        private void raiseEventToClients(MessageResponse messageResponse)
        {
            // The log shows the runtime type name of Response, which tells which response kind
            // went out. The null-conditional Invoke does nothing when there are no subscribers.
            _log.Debug("SendToClient Event - BroadCasting response to consumers: {0}", messageResponse.Response.GetType().Name);
            // Copy to a temporary variable to be thread-safe.
            SendToClient?.Invoke(this, new MessageResponseArgs(messageResponse));
        }


        /// <summary>
        /// Forwards repository events only when both the argument and its ServerResponse are
        /// non-null. Other events are dropped silently.
        /// </summary>
        private void _repository_SendToClient(object sender, MessageResponseArgs e)
        {
            if (e != null && e.ServerResponse != null)
            {
                this.raiseEventToClients(e.ServerResponse);
            }
        }

        #endregion
    }

 
}
