/*
 * Turns a stored schedule record into a Task Scheduler definition and rebuilds such a record from
 * a registered task. Update serializes the schedule data to JSON in the definition's Data field
 * and adds one time trigger for each run date. It also adds one action that starts a console
 * program with switch arguments built from that data. map reads the JSON back and fills run state,
 * registration info and a schedule-type grouping from the live task. The JSON in Data is the only
 * state the two methods share.
 */
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.Engine;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Web.DTO;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Web.Script.Serialization;

namespace DRASANEX.Data.Factories
{
    public class ScheduleTaskV2Factory : ScheduleTaskFactoryBase
    {
        public ScheduleTaskV2Factory() { }
        public ScheduleTaskV2Factory(string rootFolderName, string subFolderName)
            : base(rootFolderName, subFolderName)
        {

        }

        /// <summary>
        /// Fills a caller-supplied definition in place: registration info, wake and time-limit
        /// settings, triggers, then one exec action.
        /// </summary>
        public override void Update(DBTableScheduleTask scheduleTask, TaskDefinition taskDefinition)
        {
            var dbScheduleTask = scheduleTask.ScheduleTaskData;

            var startCalc = (ScheduleStartType)dbScheduleTask.StartCalculation;

            taskDefinition.RegistrationInfo.Author = "EasyAutomation";
            taskDefinition.RegistrationInfo.Date = DateTime.Now;
            taskDefinition.RegistrationInfo.Description = scheduleTask.TaskDescription();
            taskDefinition.Settings.WakeToRun = true;
            // Each run of the action is capped at three minutes.
            taskDefinition.Settings.ExecutionTimeLimit = new TimeSpan(0, 3, 0);
            // The full schedule data is stored here so that map can deserialize it back into the
            // same type.
            taskDefinition.Data = new JavaScriptSerializer().Serialize(dbScheduleTask);

            // This value only chooses between the end-date and occurrence-count overloads below;
            // any value other than EndOnThisDate uses the count.
            var endType = ConversionHelpers.ParseEnum<ScheduleEndType>(dbScheduleTask.EndDateSelected.ToString());

            // A one-time schedule gets a single trigger at StartOn, and the recurrence calculator
            // is not used.
            if (dbScheduleTask.OneTime)
            {
                var trigger = new TimeTrigger(dbScheduleTask.StartOn);
                trigger.Repetition.StopAtDurationEnd = true;
                taskDefinition.Triggers.Add(trigger);
            }
            else
            {
                // The calculator is configured by Daily or by Weekly, with Daily checked first,
                // and its RecurringDates are then expanded below.
                var calc = new RecurrenceCalculator(dbScheduleTask.StartOn, true);

                if (dbScheduleTask.Daily)
                {
                    if (endType == ScheduleEndType.EndOnThisDate)
                    {
                        calc.Daily(dbScheduleTask.EndOnThisDate, dbScheduleTask.RecurEveryNumberDays);
                    }
                    else
                    {
                        calc.Daily(dbScheduleTask.EndAfterNumberOccurences, dbScheduleTask.RecurEveryNumberDays);
                    }
                }
                else if (dbScheduleTask.Weekly)
                {
                    if (endType == ScheduleEndType.EndOnThisDate)
                    {
                        calc.Weekly(dbScheduleTask.EndOnThisDate, (DaysToRecurrceOn)dbScheduleTask.DaysToRecureOn, dbScheduleTask.RecurEveryNumberWeeks);
                    }
                    else
                    {
                        calc.Weekly(dbScheduleTask.EndAfterNumberOccurences, (DaysToRecurrceOn)dbScheduleTask.DaysToRecureOn, dbScheduleTask.RecurEveryNumberWeeks);
                    }
                }

                // Each computed date becomes its own one-shot TimeTrigger, so the recurrence is
                // stored as a list of triggers rather than as a recurring trigger.
                foreach (var startOn in calc.RecurringDates)
                {
                    var trigger = new TimeTrigger(startOn);
                    trigger.Repetition.StopAtDurationEnd = true;
                    taskDefinition.Triggers.Add(trigger);
                }
            }

            // The port letter is inverted from the ID: a PortId of "1" becomes "B", and any other
            // value, such as "2", becomes "A".
            var args = string.Format("/Action=Device /Type=Easyswitch /Function=Control /ProcessInit=TaskSchedule /ID={0} /Port={1} /Turn=On",
                                            dbScheduleTask.NeuronId,
                                                dbScheduleTask.PortId.Equals("1") ? "B" : "A");


            // Extra switches are appended only when the record overrides the device's own
            // settings; otherwise the action carries just the base switches plus the trailing ones
            // below.
            if (dbScheduleTask.OverrideSwitchSettings)
            {
                var durationType = (DurationType)dbScheduleTask.EndCalculation;
                if (durationType == DurationType.Duration)
                {
                    // The duration goes out in seconds. For example, if the helper returns one and
                    // a half hours, TotalSeconds is 5400 and "/Duration=5400" is appended.
                    var durationTimespan = DateTimeHelper.ConvertToTimeSpan(dbScheduleTask.Duration).TotalSeconds.ToString();
                    args = string.Format("{0} /EndCalculation={1} /Duration={2}", args, durationType.ToString(), durationTimespan);
                }
                else if (durationType == DurationType.TurnOffAt)
                {
                    // For TurnOffAt and SunEvent the Duration switch is sent as 0, and the end
                    // comes from the turn-off time or from the sun-event switches instead.
                    args = string.Format("{0} /EndCalculation={1} /Duration={2} /TurnOffAt={3}",
                                                args,
                                                "TurnOffAt",
                                                0,
                                                DateTimeHelper.GetDateTimeDisplayHourMinuets(dbScheduleTask.EndOnThisDate));
                }
                else if (durationType == DurationType.SunEvent)
                {
                    var sunEventAction = (SunEventDurationType)dbScheduleTask.SunEventAction;
                    var sunEvent = (SunEventType)dbScheduleTask.SunEvent;

                    args = string.Format("{0} /EndCalculation={1} /Duration={2} /SunEventDuration={3} /SunEventAction={4} /SunEvent={5}",
                                                args,
                                                "SunEvent",
                                                0,
                                                dbScheduleTask.SunEventDuration,
                                                sunEventAction.ToString(),
                                                sunEvent.ToString());
                }

                // Brightness is appended for every override, even when the end calculation matches
                // none of the three cases.
                args = string.Format("{0} /Brightness={1} /BrightnessType={2}", args, dbScheduleTask.Brightness, dbScheduleTask.BrightnessType);

                if (dbScheduleTask.Cycling)
                {
                    var cycleOffDuration = DateTimeHelper.ConvertToTimeSpan(dbScheduleTask.CycleOff).TotalSeconds.ToString();
                    var cycleOnDuration = DateTimeHelper.ConvertToTimeSpan(dbScheduleTask.CycleOn).TotalSeconds.ToString();

                    // Within this branch Cycling is true, so /Cycle is always On. The on and off
                    // lengths are given in seconds, as with Duration.
                    args = string.Format("{0} /Cycle={1} /CycleOn={2} /CycleOff={3}", args, dbScheduleTask.Cycling ? "On" : "Off", cycleOnDuration, cycleOffDuration);

                }
            }

            // These switches are appended in every case. The ScheduleKey value comes from the
            // record's task name.
            args = string.Format("{0} /StartCalculation={1} /ProcessInit=TaskSchedule /ScheduleKey={2}",
                                    args,
                                    startCalc.ToString(),
                                    scheduleTask.TaskName());

            // The executable path is fixed, and no working directory is given.
            taskDefinition.Actions.Add(new ExecAction(@"C:\EasyAutomation\Console\EAConsole.exe", args, null));
        }

        /// <summary>
        /// Rebuilds a schedule record from a registered task. The record's GUID is recovered from
        /// the task name, and its schedule data comes from the JSON that Update stored in Data.
        /// </summary>
        protected override DBTableScheduleTask map(Task scheduleTask)
        {
            var taskDefinition = scheduleTask.Definition;
            var newScheduleTaskGuid = EasySwitchHelper.FindScheduleTaskGuid(scheduleTask.Name);
            var newScheduleTask = new DBTableScheduleTask(newScheduleTaskGuid);

            var deserialized = new JavaScriptSerializer().Deserialize<DBTableScheduleTaskData>(taskDefinition.Data);

            // JavaScriptSerializer returns DateTime values as UTC, so they are turned back to
            // local time. EndOnThisDate is converted only when it is the chosen end type.
            deserialized.StartOn = deserialized.StartOn.ToLocalTime();
            if (deserialized.EndDateSelected == (int)ScheduleEndType.EndOnThisDate)
            {
                deserialized.EndOnThisDate = deserialized.EndOnThisDate.ToLocalTime();
            }

            newScheduleTask.ScheduleTaskData = deserialized;
            newScheduleTask.LastRunTime = scheduleTask.LastRunTime;
            newScheduleTask.NextRunTime = scheduleTask.NextRunTime;
            newScheduleTask.Status = scheduleTask.State.ToString();
            newScheduleTask.IsActive = scheduleTask.Enabled;
            newScheduleTask.TaskNameOnSchedule = scheduleTask.Name;

            if (scheduleTask.Definition.RegistrationInfo != null)
            {
                var reginfo = scheduleTask.Definition.RegistrationInfo;
                newScheduleTask.Created = reginfo.Date;
                newScheduleTask.Author = reginfo.Author;
            }

            if (scheduleTask.Definition.Triggers != null)
            {
                // The trigger collection's ToString output is kept as a plain text summary of the
                // triggers.
                newScheduleTask.TriggerDetails = scheduleTask.Definition.Triggers.ToString();
            }

            // Grouping calc

            var type = 0;
            // The grouping codes are 0 for OneTime, 1 for Daily and 2 for Weekly. They change only
            // when the task has at least one trigger, and Daily takes precedence over Weekly.
            var typeDisplay = "OneTime";

            if (taskDefinition.Triggers.Count > 0)
            {
                if (deserialized.Daily)
                {
                    type = 1;
                    typeDisplay = "Daily";
                }
                else if (deserialized.Weekly)
                {
                    type = 2;
                    typeDisplay = "Weekly";
                }

                var startOnString = deserialized.StartOn.ToString("dd-MMM-yyyy hh:mm:ss tt");

                // One display DTO is built per trigger from its StartBoundary, using 12-hour times
                // with an AM/PM marker.
                foreach (var trigger in taskDefinition.Triggers)
                {
                    var datetime = trigger.StartBoundary;

                    var dto = new DTOScheduleDay();
                    dto.TaskId = scheduleTask.Name;
                    dto.ScheduledDateTime = datetime;
                    dto.FullDateTime = datetime.ToString("ddd dd-MMM-yyyy hh:mm:ss tt");
                    dto.Day = datetime.ToString("ddd");
                    dto.DateFormat = datetime.ToString("dd-MMM-yyyy");
                    dto.TimeFormat = datetime.ToString("hh:mm:ss tt");
                    dto.ScheduleType = type;
                    dto.ScheduleTypeDisplay = typeDisplay;
                    dto.ScheduleTaskData = deserialized;
                    dto.StartOnDisplay = startOnString;

                    // If the DTO reports ShouldHaveRun, the display text becomes the type followed
                    // by " shouldhaveran", for example "Daily shouldhaveran".
                    if (dto.ShouldHaveRun)
                    {
                        dto.ScheduleTypeDisplay = string.Format("{0} shouldhaveran", typeDisplay);
                    }
                }
            }

            return newScheduleTask;
        }
    }
}
