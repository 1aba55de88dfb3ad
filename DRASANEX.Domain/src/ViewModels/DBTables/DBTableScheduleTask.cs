/*
 * Models a schedule for one device port, built around a DBTableScheduleTaskData that holds its
 * timing, end rule and switch settings. Both constructors create a fresh data object. The
 * parameterless one also draws a new Guid and sets ProcessExecutedBy to "Unknown"; the other keeps
 * the Guid it is given. Initalise replaces the data object with a one-time schedule, so
 * recurrence, sun-event, override and cycling calls must follow it or their values are lost.
 * TaskName and TaskDescription build identifying text from the device id, port letter, task id and
 * optional group id.
 */
using System;
using DRASANEX.CrossCutter;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Web.DTO;


namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableScheduleTask
    {
        public DBTableScheduleTask()
        {
            initalise();

            ResetScheduleTaskId();
        }

        public DBTableScheduleTask(Guid existingGuid)
        {
            initalise();

            // Unlike the parameterless constructor, this path leaves ProcessExecutedBy null.
            ScheduleTaskId = existingGuid;
        }

        private void initalise()
        {
            ScheduleTaskData = new DBTableScheduleTaskData();
        }


        public Guid ScheduleTaskId { get; private set; }
        /// <summary>
        /// The default Guid text, 32 hex digits with hyphens, upper-cased; both TaskName and
        /// TaskDescription use it.
        /// </summary>
        public string scheduleTaskIDInCaps { get { return ScheduleTaskId.ToString().ToUpper(); } }


        public DBTableScheduleTaskData ScheduleTaskData { get; set; }
        public DateTime NextRunTime { get; set; }
        public DateTime LastRunTime { get; set; }
        public string TriggerDetails { get; set; }
        public DateTime Created { get; set; }
        public bool IsActive { get; set; }
        public string Author { get; set; }
        public string Status { get; set; }
        public string TaskNameOnSchedule { get; set; }




        /// <summary>
        /// Example: NeuronId "N1" with PortId "1" gives "EASW_N1_B_{ID}", and a non-blank GroupGuid
        /// appends "_{GROUP}" in upper case. A new id from ResetScheduleTaskId changes this name.
        /// </summary>
        public string TaskName()
        {
            string name = string.Format("EASW_{0}_{1}_{2}",
                ScheduleTaskData.NeuronId, PortName, scheduleTaskIDInCaps);

            if (HasGroupGuid)
                name = string.Format("{0}_{1}",
                    name, GroupGuidInCaps);

            return name;
        }
        /// <summary>
        /// Holds the same parts as TaskName; the PortId label shows the port letter from PortName,
        /// not the raw PortId.
        /// </summary>
        public string TaskDescription()
        {
            string desc = string.Format("EasySwitch - NeuronID={0}, PortId={1}, ID={2}",
                ScheduleTaskData.NeuronId, PortName, scheduleTaskIDInCaps);

            if (HasGroupGuid)
                desc = string.Format("{0}, GroupId={1}",
                    desc, GroupGuidInCaps);

            return desc;
        }
        public string TaskNameDisplay()
        {
            return string.Format("{0} {1}", ScheduleTaskData.NeuronId, PortName);
        }

        /// <summary>
        /// Discards any previous data object, so earlier recurrence, sun-event, override, cycling
        /// and PortUse values are lost. Without endOnThisDate, the end date falls back to startOn.
        /// The schedule is left one-time; SetDaily or SetWeekly must come afterwards to make it
        /// recur.
        /// </summary>
        public void Initalise(
            string neuronId,
            string portId,
            DateTime startOn,
            ScheduleEndType endType,
            int endAfterNumberOccurences = 0,
            DateTime? endOnThisDate = null)
        {
            ScheduleTaskData = new DBTableScheduleTaskData();

            ScheduleTaskData.NeuronId = neuronId;
            ScheduleTaskData.PortId = portId;

            ScheduleTaskData.StartOn = startOn;
            ScheduleTaskData.OneTime = true;

            ScheduleTaskData.EndDateSelected = (int)endType;
            ScheduleTaskData.EndAfterNumberOccurences = endAfterNumberOccurences;
            ScheduleTaskData.EndOnThisDate = endOnThisDate.HasValue ? (DateTime)endOnThisDate : startOn;

            ScheduleTaskData.Daily = false;
            ScheduleTaskData.Weekly = false;
        }

        /// <summary>
        /// Makes the schedule weekly and clears the other two modes, keeping OneTime, Daily and
        /// Weekly exclusive; RecurEveryNumberDays is left as it was.
        /// </summary>
        public void SetWeekly(short recurEveryNumberWeeks, short daysToRecureOn)
        {
            ScheduleTaskData.Weekly = true;
            ScheduleTaskData.RecurEveryNumberWeeks = recurEveryNumberWeeks;
            ScheduleTaskData.DaysToRecureOn = daysToRecureOn;

            ScheduleTaskData.OneTime = false;
            ScheduleTaskData.Daily = false;
        }

        /// <summary>
        /// Daily counterpart of SetWeekly; the weekly counts stay in the data, but Weekly is false.
        /// </summary>
        public void SetDaily(short recurEveryNumberDays)
        {
            ScheduleTaskData.Daily = true;
            ScheduleTaskData.RecurEveryNumberDays = recurEveryNumberDays;

            ScheduleTaskData.OneTime = false;
            ScheduleTaskData.Weekly = false;
        }

        /// <summary>
        /// Turns on the override flag; the dimming argument is stored as Brightness.
        /// </summary>
        public void ChangeSwitchSettings(string duration, string dimming)
        {
            ScheduleTaskData.OverrideSwitchSettings = true;
            ScheduleTaskData.Duration = duration;
            ScheduleTaskData.Brightness = dimming;
        }

        public void CyclingOn(string cycleOn, string cycleOff)
        {
            ScheduleTaskData.Cycling = true;
            ScheduleTaskData.CycleOn = cycleOn;
            ScheduleTaskData.CycleOff = cycleOff;
        }
        /// <summary>
        /// Only clears the flag; CycleOn and CycleOff keep their last values.
        /// </summary>
        public void CyclingOff()
        {
            ScheduleTaskData.Cycling = false;
        }

        /// <summary>
        /// Duration and Brightness stay stored but are flagged as not overriding.
        /// </summary>
        public void DontOverRideSettings()
        {
            ScheduleTaskData.OverrideSwitchSettings = false;
        }

        public string ExecActionArgumentsForConversion { get; set; }

        /// <summary>
        /// Also sets the executor to "Unknown", so giving a task a new id resets that field too.
        /// </summary>
        public void ResetScheduleTaskId()
        {
            ProcessExecutedBy = "Unknown";
            ScheduleTaskId = Guid.NewGuid();
        }

        /// <summary>
        /// Maps PortId "1" to "B" and every other value, such as "0" or "2", to "A". A null PortId
        /// or a null ScheduleTaskData throws here, and all three name methods read this property.
        /// </summary>
        public string PortName
        {
            get
            {
                if (!ScheduleTaskData.PortId.Equals("1"))
                    return "A";
                else
                    return "B";
            }
        }


        /// <summary>
        /// Uses a 12-hour clock with the current culture's AM/PM designator, so 14:07 shows as
        /// 02:07 with the PM marker.
        /// </summary>
        public string StartOnDateDisplay
        {
            get
            {
                return ScheduleTaskData.StartOn.ToString("dd-MM-yyyy hh:mm:ss tt");
            }
        }


        /// <summary>
        /// Forces a one-time run that ends after one occurrence, with the end date set to midnight
        /// of the new start. It then copies the start, override, cycling and end fields from the
        /// update. NeuronId, PortId, PortUse, BrightnessType, TurnOffAtDateTime, the recurrence
        /// counts and the task id stay unchanged. A null update throws.
        /// </summary>
        public void UpdateSettingsOnly(DTOScheduleNew scheduleUpdate)
        {
            ScheduleTaskData.OneTime = true;
            ScheduleTaskData.Daily = false;
            ScheduleTaskData.Weekly = false;
            ScheduleTaskData.EndAfterNumberOccurences = 1;
            ScheduleTaskData.EndOnThisDate = scheduleUpdate.StartOn.Date;
            ScheduleTaskData.EndDateSelected = (int)ScheduleEndType.EndAfterNumberOccurences;

            ScheduleTaskData.StartOn = scheduleUpdate.StartOn;
            ScheduleTaskData.StartCalculation = scheduleUpdate.StartCalculation;
            ScheduleTaskData.StartSunEvent = scheduleUpdate.StartSunEvent;
            ScheduleTaskData.StartSunEventAction = scheduleUpdate.StartSunEventAction;
            ScheduleTaskData.StartSunEventDuration = scheduleUpdate.StartSunEventDuration;

            ScheduleTaskData.OverrideSwitchSettings = scheduleUpdate.OverrideSwitchSettings;
            ScheduleTaskData.Brightness = scheduleUpdate.Brightness;
            ScheduleTaskData.Duration = scheduleUpdate.Duration;
            ScheduleTaskData.Cycling = scheduleUpdate.Cycling;
            ScheduleTaskData.CycleOn = scheduleUpdate.CycleOn;
            ScheduleTaskData.CycleOff = scheduleUpdate.CycleOff;

            ScheduleTaskData.EndCalculation = scheduleUpdate.EndCalculation;
            ScheduleTaskData.TurnOffAt = scheduleUpdate.TurnOffAt;
            ScheduleTaskData.SunEventDuration = scheduleUpdate.SunEventDuration;
            ScheduleTaskData.SunEventAction = scheduleUpdate.SunEventAction;
            ScheduleTaskData.SunEvent = scheduleUpdate.SunEvent;
        }

        public void SetStartSunEvents(int startCalculation,
            string startSunEventDuration,
            int startSunEventAction,
            int startSunEvent)
        {
            ScheduleTaskData.StartCalculation = startCalculation;
            ScheduleTaskData.StartSunEventDuration = startSunEventDuration;
            ScheduleTaskData.StartSunEventAction = startSunEventAction;
            ScheduleTaskData.StartSunEvent = startSunEvent;
        }

        public void SetEndSunEvents(int endCalculation,
            string turnOffAt,
            string sunEventDuration,
            int sunEventAction,
            int sunEvent)
        {
            ScheduleTaskData.EndCalculation = endCalculation;
            ScheduleTaskData.TurnOffAt = turnOffAt;
            ScheduleTaskData.SunEventDuration = sunEventDuration;
            ScheduleTaskData.SunEventAction = sunEventAction;
            ScheduleTaskData.SunEvent = sunEvent;
        }


        /// <summary>
        /// The data object has a public setter and can be null; PortName and the name-building
        /// methods read it without this check.
        /// </summary>
        public bool HasScheduleTaskData
        {
            get
            {
                return ScheduleTaskData != null;
            }
        }


        public string GroupGuid { get; set; }
        /// <summary>
        /// Null, empty and whitespace-only values all count as no group.
        /// </summary>
        public bool HasGroupGuid
        {
            get
            {
                return !string.IsNullOrWhiteSpace(GroupGuid);
            }
        }

        public string GroupGuidInCaps
        {
            get
            {
                if (!HasGroupGuid) return string.Empty;
                return GroupGuid.ToUpper();
            }
        }


        public string PortDescription { get; set; }
        public DateTime NextScheduleRunDate { get; set; }
        public string ProcessExecuted { get; set; }
        public string ProcessExecutedBy { get; set; }
        
    }
}
