/*
 * Flattens a DBTableScheduleTask into stored values. Members computed there, such as TaskName,
 * TaskDescription, PortName, HasGroupGuid and HasScheduleTaskData, are plain settable fields here,
 * and ScheduleTaskId gets a public setter. Id, CreateTime and RunningId are added for history.
 */
using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableScheduleTaskHistory
    {
        public int Id { get; set; }
        public DateTime CreateTime { get; set; }
        public int RunningId { get; set; }

        public string TaskName { get; set; }
        public Guid ScheduleTaskId { get; set; }
        /// <summary>
        /// Because this flag is stored rather than derived, it can disagree with GroupGuid if only
        /// one of them is changed.
        /// </summary>
        public bool HasGroupGuid { get; set; }
        public string GroupGuid { get; set; }
        public DateTime NextRunTime { get; set; }
        public DateTime LastRunTime { get; set; }
        public string TriggerDetails { get; set; }
        public DateTime Created { get; set; }
        public bool IsActive { get; set; }
        public string Author { get; set; }
        public string Status { get; set; }
        public string TaskNameOnSchedule { get; set; }
        public string TaskDescription { get; set; }
        public string TaskNameDisplay { get; set; }
        public string ExecActionArgumentsForConversion { get; set; }
        public string PortName { get; set; }
        public string StartOnDateDisplay { get; set; }
        public string PortDescription { get; set; }
        public DateTime NextScheduleRunDate { get; set; }
        public string ProcessExecutedBy { get; set; }
        public bool HasScheduleTaskData { get; set; }
    }
}
