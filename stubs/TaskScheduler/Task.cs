// Stands in for Windows' Task Scheduler (the Microsoft.Win32.TaskScheduler wrapper), written from the project's callers.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskState
    {
        Disabled,
        Ready,
        Running
    }

    /// <summary>
    /// A registered task, kept in its file: the definition, whether it is enabled and when it last ran.
    /// </summary>
    [DataContract]
    public sealed class Task
    {
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Task));
        /// <summary>
        /// Held while a task file is read or written, so that tasks fired on their schedule and the program's own calls take turns.
        /// </summary>
        internal static readonly object FileLock = new object();
        private static readonly ConcurrentDictionary<string, Process> RunningProcesses = new ConcurrentDictionary<string, Process>(StringComparer.Ordinal);
        private string _file;

        internal Task(string file)
        {
            _file = file;
        }

        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(_file); }
        }

        [DataMember] public TaskDefinition Definition { get; private set; }

        [DataMember] public bool Enabled { get; private set; }

        [DataMember] public DateTime LastRunTime { get; private set; }

        public TaskState State
        {
            get
            {
                Process process;
                if (!Enabled)
                {
                    return TaskState.Disabled;
                }
                return RunningProcesses.TryGetValue(_file, out process) && !process.HasExited ? TaskState.Running : TaskState.Ready;
            }
        }

        public DateTime NextRunTime
        {
            get { return NextRunAfter(DateTime.Now); }
        }

        /// <summary>
        /// The earliest time after <paramref name="after"/> (local) at which an enabled trigger fires before its end boundary;
        /// DateTime.MinValue when none will.
        /// </summary>
        internal DateTime NextRunAfter(DateTime after)
        {
            var next = DateTime.MinValue;
            if (!Enabled)
            {
                return next;
            }
            foreach (var trigger in Definition.Triggers)
            {
                var time = trigger.Enabled ? trigger.NextRunAfter(after) : DateTime.MinValue;
                if (time != DateTime.MinValue && time <= Trigger.Local(trigger.EndBoundary) && (next == DateTime.MinValue || time < next))
                {
                    next = time;
                }
            }
            return next;
        }

        /// <summary>
        /// Starts the programs of the task's exec actions now.
        /// </summary>
        public void Run()
        {
            foreach (var action in Definition.Actions)
            {
                var execAction = action as ExecAction;
                if (execAction != null)
                {
                    RunningProcesses[_file] = execAction.Start();
                }
            }
            LastRunTime = DateTime.Now;
            Save();
        }

        internal static Task Load(string file)
        {
            lock (FileLock)
            {
                using (var reader = XmlReader.Create(file))
                {
                    var task = (Task)Serializer.ReadObject(reader);
                    task._file = file;
                    return task;
                }
            }
        }

        internal void Register(TaskDefinition definition)
        {
            Definition = definition;
            Enabled = true;
            Save();
        }

        private void Save()
        {
            lock (FileLock)
            {
                using (var writer = XmlWriter.Create(_file, new XmlWriterSettings { Indent = true }))
                {
                    Serializer.WriteObject(writer, this);
                }
            }
        }
    }
}
