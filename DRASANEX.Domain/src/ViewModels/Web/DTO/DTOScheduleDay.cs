/*
 * Model for one scheduled occurrence, holding its date, display strings and task data. The
 * constructor creates ScheduleTaskData so the property is non-null. ShouldHaveRun compares
 * ScheduledDateTime with local DateTime.Now each time it is read.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    using System;

    [Serializable]
    public class DTOScheduleDay
    {
        public DTOScheduleDay()
        {
            ScheduleTaskData = new DBTables.DBTableScheduleTaskData();
        }

        public string TaskId { get; set; }

        public DateTime ScheduledDateTime { get; set; }

        public string FullDateTime { get; set; }

        public string Day { get; set; }

        public string DateFormat { get; set; }

        public string TimeFormat { get; set; }

        /// <summary>
        /// Enum of the ViewModels.Enums.ScheduleType values
        /// </summary>
        public int ScheduleType { get; set; }

        public string ScheduleTypeDisplay { get; set; }

        public DBTables.DBTableScheduleTaskData ScheduleTaskData { get; set; }

        public string TaskNameDisplay { get; set; }

        public string RunTimeDisplay { get; set; }
        public string CyclingDisplay { get; set; }
        public string StartOnDisplay { get; set; }

        /// <summary>
        /// Read again on each access, so the result changes as time passes, e.g. a slot at 10:00
        /// gives false at 09:59 and true at 10:01.
        /// </summary>
        public bool ShouldHaveRun {
            get {
                return ScheduledDateTime < DateTime.Now;
            }
        }

        /// <summary>
        /// This is used with port dimming
        /// </summary>
        public DateTime ActualSunCalDateTime { get; set; }
        public string BrightnessDisplay { get; set; }
    }
}
