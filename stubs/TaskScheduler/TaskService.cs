// Stands in for Windows' Task Scheduler (the Microsoft.Win32.TaskScheduler wrapper), written from the project's callers.
// Registered tasks are kept as XML files in the folder named by the appSettings key "TaskSchedulerFolder"
// (default: "TaskScheduler" under the program's base directory); task folders are its sub-directories.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>
    /// The scheduler: its root folder and new task definitions.
    /// </summary>
    public sealed class TaskService : IDisposable
    {
        private static readonly Timer Firing;
        private static DateTime _checkedUntil;

        /// <summary>
        /// From the first use of the scheduler while the program runs, fires each enabled task through Task.Run when its
        /// next run time comes, as Windows' Task Scheduler does; it looks every second. Times that passed before are not caught up.
        /// </summary>
        static TaskService()
        {
            _checkedUntil = DateTime.Now;
            Firing = new Timer(FireDueTasks, null, 1000, 1000);
        }

        public TaskFolder RootFolder
        {
            get
            {
                var folder = ConfigurationManager.AppSettings["TaskSchedulerFolder"];
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrWhiteSpace(folder) ? "TaskScheduler" : folder);
                Directory.CreateDirectory(path);
                return new TaskFolder("\\", path);
            }
        }

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        public void Dispose()
        {
        }

        private static void FireDueTasks(object state)
        {
            lock (Task.FileLock)
            {
                var now = DateTime.Now;
                try
                {
                    foreach (var task in new TaskService().RootFolder.AllTasks)
                    {
                        var next = task.NextRunAfter(_checkedUntil);
                        if (next != DateTime.MinValue && next <= now)
                        {
                            task.Run();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Task Scheduler stand-in: {0}", ex.Message);
                }
                _checkedUntil = now;
            }
        }

        /// <summary>
        /// Maps a program path of a task to the program on this machine through the appSettings key
        /// "TaskSchedulerProgramMap": "taskPath=localPath" pairs separated by ';' (a relative local path is
        /// taken from the program's base directory). An unmapped path is returned as it is.
        /// </summary>
        internal static string MapProgram(string path)
        {
            var map = ConfigurationManager.AppSettings["TaskSchedulerProgramMap"] ?? string.Empty;
            foreach (var pair in map.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                if (parts.Length == 2 && parts[0].Trim().Equals(path, StringComparison.OrdinalIgnoreCase))
                {
                    return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, parts[1].Trim()));
                }
            }
            return path;
        }
    }
}
