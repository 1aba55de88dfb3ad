// Stands in for Windows' Task Scheduler (the Microsoft.Win32.TaskScheduler wrapper), written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>
    /// A task folder: a directory holding one XML file per registered task.
    /// </summary>
    public sealed class TaskFolder
    {
        private readonly string _path;

        internal TaskFolder(string name, string path)
        {
            Name = name;
            _path = path;
        }

        public string Name { get; private set; }

        public IEnumerable<TaskFolder> SubFolders
        {
            get
            {
                return Directory.GetDirectories(_path).OrderBy(d => d, StringComparer.Ordinal)
                    .Select(d => new TaskFolder(Path.GetFileName(d), d)).ToList();
            }
        }

        /// <summary>
        /// The tasks of this folder, by name.
        /// </summary>
        public IEnumerable<Task> Tasks
        {
            get
            {
                return Directory.GetFiles(_path, "*.xml").OrderBy(f => f, StringComparer.Ordinal)
                    .Select(Task.Load).ToList();
            }
        }

        /// <summary>
        /// The tasks of this folder and of all its sub-folders.
        /// </summary>
        public IEnumerable<Task> AllTasks
        {
            get { return Tasks.Concat(SubFolders.SelectMany(f => f.AllTasks)).ToList(); }
        }

        public IEnumerable<Task> GetTasks(Regex filter)
        {
            return Tasks.Where(t => filter.IsMatch(t.Name)).ToList();
        }

        public TaskFolder CreateFolder(string subFolderName)
        {
            return CreateFolder(subFolderName, null, true);
        }

        /// <summary>
        /// Creates a sub-folder; <paramref name="sddlForm"/> (access rights) has no meaning here.
        /// </summary>
        public TaskFolder CreateFolder(string subFolderName, string sddlForm, bool exceptionOnExists)
        {
            var path = Path.Combine(_path, subFolderName);
            if (exceptionOnExists && Directory.Exists(path))
            {
                throw new IOException(string.Format("Task folder '{0}' already exists.", subFolderName));
            }
            Directory.CreateDirectory(path);
            return new TaskFolder(subFolderName, path);
        }

        /// <summary>
        /// Deletes an empty sub-folder.
        /// </summary>
        public void DeleteFolder(string subFolderName)
        {
            Directory.Delete(Path.Combine(_path, subFolderName));
        }

        public void DeleteTask(string name)
        {
            var file = TaskFile(name);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(string.Format("Task '{0}' does not exist.", name), file);
            }
            File.Delete(file);
        }

        public Task RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            lock (Task.FileLock)
            {
                var file = TaskFile(path);
                var task = File.Exists(file) ? Task.Load(file) : new Task(file);
                task.Register(definition);
                return task;
            }
        }

        /// <summary>
        /// Registers the task to run as <paramref name="userId"/>; <paramref name="password"/> and <paramref name="sddl"/> have no meaning here.
        /// </summary>
        public Task RegisterTaskDefinition(string path, TaskDefinition definition, TaskCreation createType, string userId, string password, TaskLogonType logonType, string sddl)
        {
            definition.Principal.UserId = userId;
            definition.Principal.LogonType = logonType;
            return RegisterTaskDefinition(path, definition);
        }

        public override string ToString()
        {
            return _path;
        }

        private string TaskFile(string name)
        {
            return Path.Combine(_path, name + ".xml");
        }
    }
}
