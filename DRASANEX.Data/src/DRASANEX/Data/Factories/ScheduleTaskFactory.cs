/*
 * Turns a stored schedule record into a Windows Task Scheduler task definition, and turns a
 * registered task back into a record. Update fills in the registration info and one trigger,
 * picked by the start and recurrence flags, with its end boundary. It also adds a single exec
 * action whose command-line switches encode the switch-control settings. The whole record is
 * serialized as JSON into the definition's Data field, and map reads that copy back first. Only
 * when Data is empty does map rebuild the record from the enabled triggers and from the action's
 * arguments, which it parses through the base class.
 */
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.Engine;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Web.Script.Serialization;

namespace DRASANEX.Data.Factories
{
    /// <summary>
    /// Concrete factory: the base class owns the folder and registration work and calls Update and
    /// map.
    /// </summary>
    public class ScheduleTaskFactory : ScheduleTaskFactoryBase
    {
        public ScheduleTaskFactory() { }
        /// <summary>
        /// The folder names go to the base constructor, which finds or creates those folders in the
        /// scheduler.
        /// </summary>
        public ScheduleTaskFactory(string rootFolderName, string subFolderName)
            : base(rootFolderName, subFolderName)
        {

        }

        /// <summary>
        /// Changes the given definition in place and registers nothing; callers get the definition
        /// from Create and persist it with Save. Triggers and actions are added to whatever the
        /// definition already holds, not replaced.
        /// </summary>
        public override void Update(DBTableScheduleTask scheduleTask, TaskDefinition taskDefinition)
        {
            var dbScheduleTask = scheduleTask.ScheduleTaskData;

            // StartCalculation is stored as an int and cast; any value other than SetStartTime
            // takes the single one-time trigger branch below.
            var startCalc = (ScheduleStartType)dbScheduleTask.StartCalculation;

            taskDefinition.RegistrationInfo.Author = "EasyAutomation";
            taskDefinition.RegistrationInfo.Date = DateTime.Now;
            taskDefinition.RegistrationInfo.Description = scheduleTask.TaskDescription();
            taskDefinition.Settings.WakeToRun = true;
            // Each run is limited to three minutes, and WakeToRun lets the task wake the machine.
            taskDefinition.Settings.ExecutionTimeLimit = new TimeSpan(0, 3, 0);
            // map deserializes this exact copy, so the record can be restored without decoding
            // triggers or arguments.
            taskDefinition.Data = new JavaScriptSerializer().Serialize(dbScheduleTask);

            // Stays null only when SetStartTime is chosen but none of OneTime, Daily or Weekly is
            // set; the flags are checked in that order, so the first true one wins.
            Trigger trigger = null;

            if (startCalc == ScheduleStartType.SetStartTime)
            {
                if (dbScheduleTask.OneTime)
                {
                    // UnspecifiedDateTime keeps the clock reading and only drops the DateTimeKind.
                    trigger = new TimeTrigger(UnspecifiedDateTime(dbScheduleTask.StartOn));
                    taskDefinition.Triggers.Add(trigger);
                }
                else if (dbScheduleTask.Daily)
                {
                    // Repeats every RecurEveryNumberDays days from StartOn; for example, 2 gives
                    // StartOn, StartOn plus 2 days, StartOn plus 4 days.
                    trigger = new DailyTrigger(dbScheduleTask.RecurEveryNumberDays);
                    trigger.StartBoundary = UnspecifiedDateTime(dbScheduleTask.StartOn);
                    taskDefinition.Triggers.Add(trigger);
                }
                else if (dbScheduleTask.Weekly)
                {
                    // The stored day mask is cast straight to the library's DaysOfTheWeek flags,
                    // so its bit values must line up with that enum.
                    trigger = new WeeklyTrigger((DaysOfTheWeek)dbScheduleTask.DaysToRecureOn, dbScheduleTask.RecurEveryNumberWeeks);
                    trigger.StartBoundary = UnspecifiedDateTime(dbScheduleTask.StartOn);
                    taskDefinition.Triggers.Add(trigger);
                }
            }
            else
            {
                // Any other start calculation gets a single run at StartOn.
                trigger = new TimeTrigger(UnspecifiedDateTime(dbScheduleTask.StartOn));
                taskDefinition.Triggers.Add(trigger);
            }

            // The stored number is converted to the end-type enum through its text form.
            var endType = ConversionHelpers.ParseEnum<ScheduleEndType>(dbScheduleTask.EndDateSelected.ToString());

            if (endType == ScheduleEndType.EndOnThisDate)
            {
                trigger.EndBoundary = UnspecifiedDateTime(dbScheduleTask.EndOnThisDate);
            }
            else if (endType == ScheduleEndType.EndAfterNumberOccurences && !dbScheduleTask.OneTime)
            {
                var calc = new RecurrenceCalculator(dbScheduleTask.StartOn, true);
                if (dbScheduleTask.Daily)
                {
                    calc.Daily(dbScheduleTask.EndAfterNumberOccurences, dbScheduleTask.RecurEveryNumberDays);

                    trigger.EndBoundary = UnspecifiedDateTime(calc.LastDate);
                }
                else if (dbScheduleTask.Weekly)
                {
                    // The weekly mask is cast to the calculator's own day enum here, separate from
                    // the trigger's flags.
                    calc.Weekly(dbScheduleTask.EndAfterNumberOccurences, (DaysToRecurrceOn)dbScheduleTask.DaysToRecureOn, dbScheduleTask.RecurEveryNumberWeeks);
                    trigger.EndBoundary = UnspecifiedDateTime(calc.LastDate);

                }
            }

            if (trigger != null)
            {
                // The trigger's repetition is set to stop when its duration ends.
                trigger.Repetition.StopAtDurationEnd = true;
            }

            // Port "1" maps to switch port B and any other value to A; MapArguments applies the
            // reverse mapping when rebuilding.
            var args = string.Format("/Action=Device /Type=Easyswitch /Function=Control /ID={0} /Port={1} /Turn=On",
                                      dbScheduleTask.NeuronId,
                                        dbScheduleTask.PortId.Equals("1") ? "B" : "A");

            // Without the override flag, only /UseDefaultSettings=True follows the base switches;
            // with it, the duration, brightness and cycle switches are added.
            if (dbScheduleTask.OverrideSwitchSettings)
            {
                args = string.Format("{0} /UseDefaultSettings=false", args);

                var durationType = (DurationType)dbScheduleTask.EndCalculation;
                if (durationType == DurationType.Duration)
                {
                    // Durations are passed in seconds; a value that converts to 1 hour 30 minutes
                    // is written as 5400.
                    var durationTimespan = DateTimeHelper.ConvertToTimeSpan(dbScheduleTask.Duration).TotalSeconds.ToString();
                    args = string.Format("{0} /EndCalculation={1} /Duration={2}", args, durationType.ToString(), durationTimespan);
                }
                else if (durationType == DurationType.TurnOffAt)
                {
                    // Duration is sent as 0, and the end time goes in the quoted TurnOffAt switch.
                    args = string.Format("{0} /EndCalculation={1} /Duration={2} /TurnOffAt=\"{3}\"",
                                         args,
                                         "TurnOffAt",
                                         0,
                                         dbScheduleTask.TurnOffAt);
                }
                else if (durationType == DurationType.SunEvent)
                {
                    // Both sun values are stored as ints and written by their enum member names.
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

                // Brightness switches are added for every override, whatever the duration type.
                args = string.Format("{0} /Brightness={1} /BrightnessType={2}", args, dbScheduleTask.Brightness, dbScheduleTask.BrightnessType);


                // Cycle switches are added only when cycling is on, with the on and off times
                // converted to seconds like the duration.
                if (dbScheduleTask.Cycling)
                {
                    var cycleOffDuration = DateTimeHelper.ConvertToTimeSpan(dbScheduleTask.CycleOff).TotalSeconds.ToString();
                    var cycleOnDuration = DateTimeHelper.ConvertToTimeSpan(dbScheduleTask.CycleOn).TotalSeconds.ToString();

                    args = string.Format("{0} /Cycle={1} /CycleOn={2} /CycleOff={3}", args, dbScheduleTask.Cycling ? "On" : "Off", cycleOnDuration, cycleOffDuration);

                }
            }
            else
            {
                args = string.Format("{0} /UseDefaultSettings=True", args);
            }

            // These switches end every argument string: ScheduleKey carries the task name, and
            // blank process fields are sent as Unknown.
            args = string.Format("{0} /StartCalculation={1} /ProcessInit=TaskSchedule /ScheduleKey={2} /ProcessExecuted={3} /ProcessExecutedBy={4}",
            args,
            startCalc.ToString(),
            scheduleTask.TaskName(),
            string.IsNullOrWhiteSpace(scheduleTask.ProcessExecuted) ? "Unknown" : scheduleTask.ProcessExecuted,
            string.IsNullOrWhiteSpace(scheduleTask.ProcessExecutedBy) ? "Unknown" : scheduleTask.ProcessExecutedBy);

            // The single action: it starts the console program at a fixed path with the built
            // arguments.
            taskDefinition.Actions.Add(new ExecAction(@"C:\EasyAutomation\Console\EAConsole.exe", args, null));
        }

        /// <summary>
        /// Rebuilds a record from a registered task; Get, GetAll and FindAll in the base class call
        /// this for each task they return.
        /// </summary>
        protected override DBTableScheduleTask map(Task scheduleTask)
        {
            var taskDefinition = scheduleTask.Definition;
            // The record's identity is derived from the task's scheduler name, not from the stored
            // JSON.
            var newScheduleTaskGuid = EasySwitchHelper.FindScheduleTaskGuid(scheduleTask.Name);
            var newScheduleTask = new DBTableScheduleTask(newScheduleTaskGuid);

            DBTableScheduleTaskData deserialized = null;
            // Tasks without stored JSON are rebuilt from their triggers and action arguments.
            if (!string.IsNullOrWhiteSpace(taskDefinition.Data))
            {
                deserialized = new JavaScriptSerializer().Deserialize<DBTableScheduleTaskData>(taskDefinition.Data);
            }
            else
            {
                deserialized = recreateScheduleFromTriggerDetails(newScheduleTask, scheduleTask);
            }

            // JavaScriptSerializer returns dates as UTC, so they are turned back into local time.
            deserialized.StartOn = deserialized.StartOn.ToLocalTime();
            if (deserialized.EndDateSelected == (int)ScheduleEndType.EndOnThisDate)
            {
                deserialized.EndOnThisDate = deserialized.EndOnThisDate.ToLocalTime();
            }

            // When any trigger exists, EndOnThisDate is then replaced by the first trigger's end
            // boundary, whatever end type was stored.
            if (taskDefinition.Triggers.Count > 0)
            {
                deserialized.EndOnThisDate = taskDefinition.Triggers[0].EndBoundary;
            }

            newScheduleTask.ScheduleTaskData = deserialized;
            newScheduleTask.LastRunTime = scheduleTask.LastRunTime;
            newScheduleTask.NextRunTime = scheduleTask.NextRunTime;
            newScheduleTask.IsActive = scheduleTask.Enabled;
            // Status holds the name of the task's state, and TaskNameOnSchedule holds the
            // scheduler name used for lookups.
            newScheduleTask.Status = scheduleTask.State.ToString();
            newScheduleTask.TaskNameOnSchedule = scheduleTask.Name;
            if (scheduleTask.Definition.RegistrationInfo != null)
            {
                var reginfo = scheduleTask.Definition.RegistrationInfo;
                newScheduleTask.Created = reginfo.Date;
                newScheduleTask.Author = reginfo.Author;
            }


            if (scheduleTask.Definition.Triggers != null)
            {
                newScheduleTask.TriggerDetails = scheduleTask.Definition.Triggers.ToString();
            }

            return newScheduleTask;
        }

        /// <summary>
        /// Walks every enabled trigger and overwrites the same fields each time, so with several
        /// enabled triggers the last one decides. Each enabled trigger first sets a fixed end date;
        /// a time trigger then switches that to one occurrence. Every exec action with arguments is
        /// parsed into the same data object.
        /// </summary>
        private DBTableScheduleTaskData recreateScheduleFromTriggerDetails(DBTableScheduleTask converted, Task scheduleTask)
        {
            var taskDefinition = scheduleTask.Definition;
            var deserialized = new DBTableScheduleTaskData();

            if (taskDefinition.Triggers.Count > 0)
            {
                foreach (var trigger in taskDefinition.Triggers)
                {
                    if (trigger.Enabled)
                    {
                        deserialized.StartOn = trigger.StartBoundary;
                        deserialized.EndOnThisDate = trigger.EndBoundary;
                        deserialized.EndDateSelected = (int)ScheduleEndType.EndOnThisDate;

                        if (trigger.TriggerType == TaskTriggerType.Time)
                        {
                            deserialized.OneTime = true;
                            deserialized.EndAfterNumberOccurences = 1;
                            deserialized.EndDateSelected = (int)ScheduleEndType.EndAfterNumberOccurences;
                        }
                        else if (trigger.TriggerType == TaskTriggerType.Daily)
                        {
                            deserialized.Daily = true;
                            deserialized.RecurEveryNumberDays = (trigger as DailyTrigger).DaysInterval;
                        }
                        else if (trigger.TriggerType == TaskTriggerType.Weekly)
                        {
                            deserialized.Weekly = true;
                            var weeklyTrigger = trigger as WeeklyTrigger;
                            deserialized.RecurEveryNumberWeeks = weeklyTrigger.WeeksInterval;
                            deserialized.DaysToRecureOn = (short)weeklyTrigger.DaysOfWeek;
                        }
                    }
                }
            }

            if (taskDefinition.Actions.Count > 0)
            {
                foreach (var action in taskDefinition.Actions)
                {
                    if (action.ActionType == TaskActionType.Execute)
                    {
                        var execAction = (action as ExecAction);
                        if (!string.IsNullOrWhiteSpace(execAction.Arguments))
                        {
                            // The raw argument string is kept on the converted record next to the
                            // parsed values.
                            converted.ExecActionArgumentsForConversion = execAction.Arguments;
                            MapArguments(deserialized, execAction.Arguments);
                        }
                    }
                }
            }

            return deserialized;
        }
    }
}
