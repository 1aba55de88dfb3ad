/*
 * Finds or creates a named folder directly under the Windows Task Scheduler root, then looks up
 * tasks inside it by name. The constructor runs the folder step at once and keeps the folder in a
 * field that Get reads later. Any failure in that step is logged rather than thrown, so the field
 * can remain null.
 */
using System;
using DRASANEX.CrossCutter.Logging;
using Microsoft.Win32.TaskScheduler;
using Task = Microsoft.Win32.TaskScheduler.Task;

namespace DRASANEX.Data.Factories
{
    public class ScheduleTaskUpdateFactory
    {
        private LogService _log;
        private TaskFolder _easyAutomationFolder = null;

        public readonly string SCHEDULE_TASK_NAME = "Run EasyAutomation Update";

        private readonly string FOLDER_NAME = "EasyAutomation";
        private readonly DateTime NullTime = new DateTime(1999, 11, 30);


        /// <summary>
        /// The name must be set before ManageFolder runs, because that call both searches for and
        /// creates the folder under this name.
        /// </summary>
        public ScheduleTaskUpdateFactory(string rootFolderName)
        {
            _log = new LogService(GetType());

            FOLDER_NAME = rootFolderName;

            ManageFolder();
        }

        public ScheduleTaskUpdateFactory()
            : this("EasyAutomation")
        {
        }


        /// <summary>
        /// Only the root's direct subfolders are scanned, with an exact, case-sensitive name
        /// compare, and a new folder is created only when none matched.
        /// </summary>
        public void ManageFolder()
        {
            try
            {
                _log.Debug("Schedule manger folder process started.");

                using (TaskService ts = new TaskService())
                {
                    foreach (var subfolder in ts.RootFolder.SubFolders)
                    {
                        if (subfolder.Name == this.FOLDER_NAME)
                        {
                            this._easyAutomationFolder = subfolder;
                            _log.Debug("Schedule found Root Folder - {0}", subfolder);
                        }
                    }

                    if (this._easyAutomationFolder == null)
                    {
                        _log.Debug("Schedule creating Root Folder - {0}", FOLDER_NAME);
                        this._easyAutomationFolder = ts.RootFolder.CreateFolder(FOLDER_NAME, null, true);
                        _log.Debug("Created.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and the exception is swallowed, so callers cannot
                // tell whether the folder was found.
                _log.Error(ex.Message);
            }
            finally
            {
                _log.Debug("Schedule manger folder process finished.");
            }
        }

        /// <summary>
        /// Unlike the folder match, task names are compared ignoring case; the first match is
        /// returned, or null when none matches.
        /// </summary>
        public Task Get(string taskName)
        {
            foreach (var task in this._easyAutomationFolder.Tasks)
            {
                if (task.Name.Equals(taskName, StringComparison.OrdinalIgnoreCase))
                {
                    return task;
                }
            }

            return null;
        }
    }
}
