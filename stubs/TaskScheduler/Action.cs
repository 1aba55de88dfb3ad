// Stands in for Windows' Task Scheduler (the Microsoft.Win32.TaskScheduler wrapper), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskActionType
    {
        Execute
    }

    /// <summary>
    /// What a task does when it runs.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ExecAction))]
    public abstract class Action
    {
        protected Action(TaskActionType actionType)
        {
            ActionType = actionType;
        }

        [DataMember] public TaskActionType ActionType { get; private set; }
    }

    /// <summary>
    /// Starts a program with arguments; the program's path is mapped to this machine by the "TaskSchedulerProgramMap" setting,
    /// and a .exe is started through mono.
    /// </summary>
    [DataContract]
    public sealed class ExecAction : Action
    {
        public ExecAction(string path, string arguments, string workingDirectory) : base(TaskActionType.Execute)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        [DataMember] public string Path { get; set; }

        [DataMember] public string Arguments { get; set; }

        [DataMember] public string WorkingDirectory { get; set; }

        internal Process Start()
        {
            var program = TaskService.MapProgram(Path);
            var startInfo = program.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                ? new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", program, Arguments))
                : new ProcessStartInfo(program, Arguments);
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = WorkingDirectory ?? System.IO.Path.GetDirectoryName(program);
            return Process.Start(startInfo);
        }
    }

    /// <summary>
    /// The actions of a task definition, in the order they were added.
    /// </summary>
    [DataContract]
    public sealed class ActionCollection : IEnumerable<Action>
    {
        [DataMember] private List<Action> _actions = new List<Action>();

        public int Count
        {
            get { return _actions.Count; }
        }

        public void Add(Action action)
        {
            _actions.Add(action);
        }

        public IEnumerator<Action> GetEnumerator()
        {
            return _actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
