// Stands in for Windows' Task Scheduler (the Microsoft.Win32.TaskScheduler wrapper), written from the project's callers.
using System;
using System.Runtime.Serialization;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskCreation
    {
        CreateOrUpdate
    }

    public enum TaskLogonType
    {
        None,
        ServiceAccount
    }

    public enum TaskRunLevel
    {
        Normal,
        Highest
    }

    /// <summary>
    /// What a task is: who registered it, how and as whom it runs, when (triggers) and what (actions), and the caller's own data.
    /// </summary>
    [DataContract]
    public sealed class TaskDefinition
    {
        internal TaskDefinition()
        {
            RegistrationInfo = new TaskRegistrationInfo();
            Settings = new TaskSettings();
            Principal = new TaskPrincipal();
            Triggers = new TriggerCollection();
            Actions = new ActionCollection();
        }

        [DataMember] public TaskRegistrationInfo RegistrationInfo { get; private set; }

        [DataMember] public TaskSettings Settings { get; private set; }

        [DataMember] public TaskPrincipal Principal { get; private set; }

        [DataMember] public TriggerCollection Triggers { get; private set; }

        [DataMember] public ActionCollection Actions { get; private set; }

        [DataMember] public string Data { get; set; }
    }

    [DataContract]
    public sealed class TaskRegistrationInfo
    {
        [DataMember] public string Author { get; set; }

        [DataMember] public DateTime Date { get; set; }

        [DataMember] public string Description { get; set; }
    }

    [DataContract]
    public sealed class TaskSettings
    {
        [DataMember] public bool WakeToRun { get; set; }

        [DataMember] public TimeSpan ExecutionTimeLimit { get; set; }
    }

    [DataContract]
    public sealed class TaskPrincipal
    {
        [DataMember] public string UserId { get; set; }

        [DataMember] public TaskLogonType LogonType { get; set; }

        [DataMember] public TaskRunLevel RunLevel { get; set; }
    }
}
