/*
 * Keeps scheduled tasks in one Task Scheduler subfolder under a root folder and offers create,
 * save, lookup, run, delete and cleanup over them. The constructor records the folder names and
 * calls ManageFolder, which finds or creates both folders and stores them in fields that the task
 * methods then use. Create builds a new definition and hands it to the subclass's Update, and Save
 * registers it by name. Get, GetAll and FindAll turn tasks back into records through the
 * subclass's map. The purge methods collect names first and delete them afterwards.
 */
namespace DRASANEX.Data.Factories {
    using DRASANEX.CrossCutter.Helper;
    using DRASANEX.CrossCutter.Logging;
    using DRASANEX.Domain.Managers;
    using DRASANEX.Domain.Parameters;
    using DRASANEX.Domain.ViewModels.DBTables;
    using DRASANEX.Domain.ViewModels.Enums;
    using DRASANEX.Domain.ViewModels.Request;
    using DRASANEX.Domain.ViewModels.Response;

    using Microsoft.Win32.TaskScheduler;

    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public abstract class ScheduleTaskFactoryBase {
        /// <summary>
        /// Default folder names, overwritten by the constructor.
        /// </summary>
        private readonly string FOLDER_NAME = "EasyAutomation";
        private readonly string FOLDER_NAME_SUB = "Actual";
        private LogService _log;
        /// <summary>
        /// Threshold date: a next run time or end boundary not later than this is treated as unset
        /// by the purge methods.
        /// </summary>
        private readonly DateTime NullTime = new DateTime(1999, 11, 30);
        /// <summary>
        /// The subfolder that holds the tasks; ManageFolder sets it, and the task methods read it.
        /// </summary>
        private TaskFolder _easyAutomationActiveFolder;
        private TaskFolder _easyAutomationFolder;

        /// <summary>
        /// Set once in the constructor from the root folder name; IsUnitTest makes the same check.
        /// </summary>
        private readonly bool _isUnitTest;

        public ScheduleTaskFactoryBase(string rootFolderName, string subFolderName) {
            _log = new LogService(this.GetType());
            this.FOLDER_NAME = rootFolderName;
            this.FOLDER_NAME_SUB = subFolderName;
            // A root folder name that contains the test marker string, in any case, makes Create
            // and Save skip the SYSTEM account settings.
            _isUnitTest = FOLDER_NAME.IndexOf("easyautomationut", StringComparison.OrdinalIgnoreCase) > -1;
            // The folders are resolved here so they exist before any other method runs.
            this.ManageFolder();
        }

        public ScheduleTaskFactoryBase():this("EasyAutomation","Actual")
        {
            
        }

        /// <summary>
        /// Outside the test folder, the task is set to run as the SYSTEM service account at the
        /// highest run level; Update then fills in its triggers and actions. The definition is
        /// returned unregistered, so pass it to Save.
        /// </summary>
        public TaskDefinition Create(DBTableScheduleTask scheduleTask) {
            TaskDefinition td = null;
            using (TaskService ts = new TaskService()) {
                td = ts.NewTask();
                if (!_isUnitTest) {
                    td.Principal.LogonType = TaskLogonType.ServiceAccount;
                    td.Principal.UserId = "SYSTEM";
                    td.Principal.RunLevel = TaskRunLevel.Highest;
                }
                this.Update(scheduleTask, td);
            }
            return td;
        }


        public abstract void Update(DBTableScheduleTask scheduleTask, TaskDefinition taskDefinition);

        /// <summary>
        /// Registers the definition under taskName in the subfolder; outside tests this uses
        /// CreateOrUpdate as SYSTEM with a service-account logon, so saving an existing name
        /// replaces that task.
        /// </summary>
        public void Save(string taskName, TaskDefinition taskDefinition) {
            if (this.IsUnitTest) {
                _easyAutomationActiveFolder.RegisterTaskDefinition(taskName, taskDefinition);
                return;
            }
            _easyAutomationActiveFolder.RegisterTaskDefinition(
                taskName,
                taskDefinition,
                TaskCreation.CreateOrUpdate,
                "SYSTEM",
                null,
                TaskLogonType.ServiceAccount,
                null);
        }

        public void Delete(string taskName) {
            _easyAutomationActiveFolder.DeleteTask(taskName);
        }

        /// <summary>
        /// Runs the first task whose name matches case-insensitively; an unknown name does nothing.
        /// </summary>
        public void Run(string taskName) {
            foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.Tasks) {
                if (task.Name.Equals(taskName, StringComparison.OrdinalIgnoreCase)) {
                    task.Run();
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first case-insensitive name match mapped to a record, or null if there is
        /// none.
        /// </summary>
        public DBTableScheduleTask Get(string taskName) {
            foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.Tasks) {
                if (task.Name.Equals(taskName, StringComparison.OrdinalIgnoreCase)) {
                    return map(task);
                }
            }
            return null;
        }

        /// <summary>
        /// Maps every task in the subfolder; an empty folder gives an empty list.
        /// </summary>
        public List<DBTableScheduleTask> GetAll() {
            List<DBTableScheduleTask> retValue = new List<DBTableScheduleTask>();
            foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.Tasks) {
                retValue.Add(map(task));
            }
            return retValue;
        }

        protected abstract DBTableScheduleTask map(Microsoft.Win32.TaskScheduler.Task scheduleTask);

        /// <summary>
        /// Splits the argument string on single spaces and processes it with ConsoleManager. Only a
        /// switch-control result is applied: port A gives "0" and any other port "1", and each
        /// setting marked as changed is copied and turns on OverrideSwitchSettings. Any other
        /// result leaves taskData untouched.
        /// </summary>
        public void MapArguments(DBTableScheduleTaskData taskData, string arguments) {
            var manager = new ConsoleManager(arguments.Split(' '));
            var response = manager.Process();
            if (response is EasySwitchControl) {
                var model = (EasySwitchControl)response;
                taskData.NeuronId = model.ID;
                taskData.PortId = model.Port == PortSelectionList.A ? "0" : "1";
                if (model.DurationChanged) {
                    taskData.OverrideSwitchSettings = true;
                    // Seconds are turned back into the display format the data stores.
                    taskData.Duration = DateTimeHelper.GetSmartServerDisplayFromSeconds(model.Duration);
                }
                if (model.BrightnessChanged) {
                    taskData.OverrideSwitchSettings = true;
                    taskData.Brightness = model.Brightness.ToString();
                }
                if (model.CycleChanged) {
                    taskData.OverrideSwitchSettings = true;
                    taskData.Cycling = (model.Cycle.IndexOf("on", StringComparison.OrdinalIgnoreCase) >= 0);
                }
                if (model.CycleOnChanged) {
                    taskData.OverrideSwitchSettings = true;
                    taskData.CycleOn = model.CycleOn;
                }

                if (model.CycleOffChanged) {
                    taskData.OverrideSwitchSettings = true;
                    taskData.CycleOff = model.CycleOff;
                }
            }
        }

        /// <summary>
        /// A numeric port below 1 becomes A and 1 or above becomes B, so neuronId "12" with port
        /// "1" gives the pattern (12_B); a non-numeric port is used as given.
        /// </summary>
        public List<DBTableScheduleTask> FindAll(string neuronId, string portId) {
            var portNumber = -1;
            if (int.TryParse(portId, out portNumber)) {
                portId = portNumber < 1 ? "A" : "B";
            }
            string regexPattern = string.Format("({0}_{1})", neuronId, portId);
            var retValue = new List<DBTableScheduleTask>();
            // The pattern is matched against task names; a null result gives an empty list.
            var tasks = _easyAutomationActiveFolder.GetTasks(new Regex(regexPattern));
            if (tasks != null) {
                foreach (Microsoft.Win32.TaskScheduler.Task task in tasks) {
                    retValue.Add(map(task));
                }
            }
            return retValue;
        }

        /// <summary>
        /// Searches the root's direct subfolders for the root name and, inside it, for the
        /// subfolder name, stopping once both are found; whichever is missing is then created. Any
        /// exception is logged and not rethrown, so the folder fields can be left null.
        /// </summary>
        public void ManageFolder() {
            try {
                _log.Debug("Schedule manger folder process started.");
                using (var ts = new TaskService()) {
                    foreach (var folderEntry in ts.RootFolder.SubFolders) {
                        if (folderEntry.Name == FOLDER_NAME) {
                            _easyAutomationFolder = folderEntry;
                            _log.Debug("Schedule found Root Folder - {0}", folderEntry);
                            foreach (var subFolder in folderEntry.SubFolders) {
                                if (subFolder.Name == FOLDER_NAME_SUB) {
                                    _easyAutomationActiveFolder = subFolder;
                                    _log.Debug("Schedule found Sub Folder - {0}", subFolder);
                                    break;
                                }
                            }
                            if (_easyAutomationActiveFolder != null) {
                                break;
                            }
                        }

                    }
                    if (_easyAutomationFolder == null) {
                        _log.Debug("Schedule creating Root Folder - {0}", FOLDER_NAME);
                        _easyAutomationFolder = ts.RootFolder.CreateFolder(FOLDER_NAME);
                        _log.Debug("Created.");
                    }
                    if (_easyAutomationFolder != null && _easyAutomationActiveFolder == null) {
                        _log.Debug("Schedule creating Sub Folder - {0}", FOLDER_NAME_SUB);
                        _easyAutomationActiveFolder = _easyAutomationFolder.CreateFolder(FOLDER_NAME_SUB);
                        _log.Debug("Created.");
                    }
                }
            }
            catch (Exception ex) {
                _log.Error(ex.Message);
            }
            finally {
                _log.Debug("Schedule manger folder process finished.");
            }
        }

        /// <summary>
        /// Keeps the same tick count and clock reading and sets only the Kind, to Unspecified.
        /// </summary>
        protected DateTime UnspecifiedDateTime(DateTime inpDateTime) {
            return new DateTime(inpDateTime.Ticks, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// For every task whose name matches, moves the first trigger's start to nextRunTime. The
        /// task is re-registered as SYSTEM only while its end boundary is still after that time;
        /// otherwise the change is never registered and the stored task keeps its old start.
        /// </summary>
        public void UpdateNextOn(string taskName, DateTime nextRunTime) {
            _log.Debug("Finding schedule task: {0}", taskName);
            foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.Tasks) {
                if (task.Name.Equals(taskName, StringComparison.OrdinalIgnoreCase)) {
                    _log.Debug("Updating schedule: {0}", taskName);
                    Trigger trigger = task.Definition.Triggers[0];
                    trigger.StartBoundary = UnspecifiedDateTime(nextRunTime);
                    _log.Debug("Trigger found, t.StartBoundary = {0}", DateTimeHelper.GetDateDisplay(nextRunTime));
                    _log.Debug("t.EndBoundary.Subtract(nextRunTime).TotalSeconds > 0 : totalSecons = {0}", trigger.EndBoundary.Subtract(nextRunTime).TotalSeconds);
                    if (trigger.EndBoundary.Subtract(nextRunTime).TotalSeconds > 0) {
                        _log.Debug("Updating task details:  _easyAutomationActiveFolder.RegisterTaskDefinition(taskName, task.Definition)");
                        _easyAutomationActiveFolder.RegisterTaskDefinition(
                            taskName,
                            task.Definition,
                            TaskCreation.CreateOrUpdate,
                            "SYSTEM",
                            null,
                            TaskLogonType.ServiceAccount,
                            null);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the tasks whose next run time is not after NullTime, then keeps any of them
        /// that has a time trigger starting after the marker, or another trigger with a set end
        /// boundary after it. ToBeDeletedCount reports what remains; tasks are deleted only when
        /// DeleteItems is set, so without it the call is a dry run.
        /// </summary>
        public void RemoveOldSchedules(SchedulerRemoveOldTasksRequest request, SchedulerRemoveOldTasksResponse response) {
            List<string> taskNames = new List<string>();
            DateTime markerDate = request.DateTimeMarker;
            using (var ts = new TaskService()) {
                foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.AllTasks) {
                    // For example, with the marker at noon, a task with no next run whose time
                    // trigger starts at 13:00 is kept, while one starting at 11:00 is counted.
                    if (!(task.NextRunTime > NullTime)) {
                        taskNames.Add(task.Name);
                    }
                    foreach (var trigger in task.Definition.Triggers) {
                        if (trigger.TriggerType == TaskTriggerType.Time) {
                            if (trigger.StartBoundary.Subtract(markerDate).TotalSeconds > 0) {
                                taskNames.Remove(task.Name);
                            }
                        }
                        else {
                            // Non-time triggers count only when their end boundary is set beyond
                            // NullTime.
                            if (trigger.TriggerType != TaskTriggerType.Time && trigger.EndBoundary > NullTime) {
                                if (trigger.EndBoundary.Subtract(markerDate).TotalSeconds > 0) {
                                    taskNames.Remove(task.Name);
                                }
                            }
                        }
                    }
                }
                response.ToBeDeletedCount = taskNames.Count;
                if (request.DeleteItems) {
                    foreach (string n in taskNames) {
                        _easyAutomationActiveFolder.DeleteTask(n);
                    }
                }
            }
        }

        /// <summary>
        /// Same selection as RemoveOldSchedules with limitDate as the marker, but a task also must
        /// have last run on or before limitDate; matches are always deleted, and nothing is
        /// reported.
        /// </summary>
        public void PurgingOldSchedules(DateTime limitDate) {
            List<string> taskNames = new List<string>();

            foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.Tasks) {
                if (!(task.NextRunTime > NullTime) && task.LastRunTime <= limitDate) {
                    taskNames.Add(task.Name);
                }
                foreach (var trigger in task.Definition.Triggers) {
                    if (trigger.TriggerType == TaskTriggerType.Time) {
                        if (trigger.StartBoundary.Subtract(limitDate).TotalSeconds > 0) {
                            taskNames.Remove(task.Name);
                        }
                    }
                    else {
                        if (trigger.TriggerType != TaskTriggerType.Time && trigger.EndBoundary > NullTime) {
                            if (trigger.EndBoundary.Subtract(limitDate).TotalSeconds > 0) {
                                taskNames.Remove(task.Name);
                            }
                        }
                    }
                }
            }

            foreach (string n in taskNames) {
                _easyAutomationActiveFolder.DeleteTask(n);
            }
        }

        /// <summary>
        /// Deletes every task whose name does not start with EASW_&lt;id&gt;_ for any given id. A
        /// null or empty list deletes nothing rather than everything.
        /// </summary>
        public void PurgingOrphanedSchedules(List<string> neuronIds) {
            List<string> taskNames = new List<string>();
            if (neuronIds == null || neuronIds.Count == 0) {
                return;
            }

            foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.Tasks) {
                var taskName = task.Name;
                bool found = false;
                foreach (var neuronId in neuronIds) {
                    // The trailing underscore keeps prefixes apart: id "7" matches EASW_7_A but
                    // not EASW_70_A.
                    if (taskName.StartsWith("EASW_" + neuronId + "_")) {
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    taskNames.Add(task.Name);
                }
            }

            foreach (string n in taskNames) {
                _easyAutomationActiveFolder.DeleteTask(n);
            }
        }

        /// <summary>
        /// Removes the subfolder from the root folder by its name.
        /// </summary>
        public void DeleteSubFolder() {
            this._easyAutomationFolder.DeleteFolder(this._easyAutomationActiveFolder.Name);
        }

        public void DeleteAllTasks() {
            foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.Tasks) {
                _easyAutomationActiveFolder.DeleteTask(task.Name);
            }
        }

        /// <summary>
        /// Empties the subfolder first, then removes it.
        /// </summary>
        public void CleanUp() {
            this.DeleteAllTasks();
            this.DeleteSubFolder();
        }

        /// <summary>
        /// Recomputed on each read from the root name, using the same test as the constructor.
        /// </summary>
        public bool IsUnitTest {
            get {
                return FOLDER_NAME.IndexOf("easyautomationut", StringComparison.OrdinalIgnoreCase) > -1;
            }
        }

        /// <summary>
        /// Collects the tasks whose names end with the group id, compared case-insensitively, then
        /// deletes them.
        /// </summary>
        public void DeleteGroupTasks(string groupGuidId) {
            List<string> taskNames = new List<string>();
            using (var ts = new TaskService()) {
                foreach (Microsoft.Win32.TaskScheduler.Task task in _easyAutomationActiveFolder.AllTasks) {
                    if (task.Name.EndsWith(groupGuidId, StringComparison.OrdinalIgnoreCase)) {
                        taskNames.Add(task.Name);
                    }
                }
                if (taskNames.Count > 0) {
                    foreach (string n in taskNames) {
                        _easyAutomationActiveFolder.DeleteTask(n);
                    }
                }
            }
        }
    }
}
