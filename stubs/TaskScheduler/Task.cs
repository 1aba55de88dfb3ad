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

        /// <summary>
        /// The earliest time after now at which an enabled trigger fires before its end boundary; DateTime.MinValue when none will.
        /// </summary>
        public DateTime NextRunTime
        {
            get
            {
                var now = DateTime.Now;
                var next = DateTime.MinValue;
                if (!Enabled)
                {
                    return next;
                }
                foreach (var trigger in Definition.Triggers)
                {
                    var time = trigger.Enabled ? trigger.NextRunAfter(now) : DateTime.MinValue;
                    if (time != DateTime.MinValue && time <= Trigger.Local(trigger.EndBoundary) && (next == DateTime.MinValue || time < next))
                    {
                        next = time;
                    }
                }
                return next;
            }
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
            using (var reader = XmlReader.Create(file))
            {
                var task = (Task)Serializer.ReadObject(reader);
                task._file = file;
                return task;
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
            using (var writer = XmlWriter.Create(_file, new XmlWriterSettings { Indent = true }))
            {
                Serializer.WriteObject(writer, this);
            }
        }
    }
}
