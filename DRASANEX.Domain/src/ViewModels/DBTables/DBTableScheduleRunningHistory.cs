/*
 * Records one scheduled task run; the start time and the duration each have a separate display
 * string that this class does not update.
 */
using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableScheduleRunningHistory
    {
        public int Id { get; set; }
        public DateTime CreateTime { get; set; }
        public string ScheduleTaskName { get; set; }
        public DateTime StartRunningTime { get; set; }
        public string StartRunningTimeDisplay { get; set; }
        public TimeSpan RunningDuration { get; set; }
        public string RunningDurationDisplay { get; set; }
    }
}
