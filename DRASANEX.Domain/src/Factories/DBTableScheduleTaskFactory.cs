/*
 * Converts schedules between the web form object DTOScheduleNew and the stored
 * DBTableScheduleTask, and expands stored tasks into one DTOScheduleDay row per occurrence for
 * display. The expansion looks up each task's easy switch by neuron id, copies the port's saved
 * settings in when the task does not override them, and works out each row's start and run time
 * from a fixed duration, a turn-off time or a sun event. The PortSelectionResponse overload runs
 * that expansion once and splits the rows into today-and-later and the previous thirty days.
 * SetLongestScheduleDuration works separately: it scans a group's ports for the longest run from a
 * start time and copies that port's end settings onto the task data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASANEX.Domain.Engine;
using DRASANEX.Domain.Managers;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Web.DTO;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.CrossCutter.Noaa;

namespace DRASANEX.Domain.Factories
{
    /// <summary>
    /// Maps the drop down list items into the Database tables
    /// </summary>
    public class DBTableScheduleTaskFactory
    {
        protected LogService _log;

        public DBTableScheduleTaskFactory()
        {
            // GetType returns the runtime type, so a subclass gets a logger named after itself
            // rather than after this class.
            _log = new LogService(this.GetType());
        }

        /// <summary>
        /// Maps this instance.
        /// </summary>
        /// <returns></returns>
        public DBTableScheduleTask Map(DTOScheduleNew item)
        {
            // A null input throws before any mapping starts; the exception's parameter name is the
            // type name, not the argument name.
            if (item == null)
            {
                throw new ArgumentNullException("DTOScheduleNew");
            }
            try
            {
                // This runs before NeuronID and PortID are read for Initalise below, so whatever
                // it sets on the DTO is already in place.
                item.UpdateNeuronPortId();

                // The numeric EndDateSelected is turned into text and parsed back into
                // ScheduleEndType, the same enum that the expansion Map compares against as an
                // int.
                ScheduleEndType scheduleEndType = item.EndDateSelected.ToString().ParseEnum<ScheduleEndType>();

                DBTableScheduleTask schedule = new DBTableScheduleTask();
                // Only the exact lowercase text "update" rebuilds the task around the id found
                // from TaskScheduleId; any other SaveAction keeps the task from the parameterless
                // constructor.
                if (item.SaveAction == "update")
                {
                    schedule = new DBTableScheduleTask(item.TaskScheduleId.FindScheduleTaskGuid());
                }

                // Base fields are set first; the setters that follow add the recurrence, switch
                // and sun-event choices on top of them.
                schedule.Initalise(item.NeuronID, item.PortID, item.StartOn, scheduleEndType, item.EndAfterNumberOccurences, item.EndOnThisDate);

                // Daily and Weekly are tested separately, so if both flags are true both setters
                // run, Daily first.
                if (item.Daily)
                {
                    schedule.SetDaily(item.RecurEveryNumberDays);
                }

                if (item.Weekly)
                {
                    schedule.SetWeekly(item.RecurEveryNumberWeeks, item.DaysToRecureOn);
                }

                // Duration, brightness and cycling are passed on only when the form overrides the
                // switch settings; otherwise those DTO values are not copied here.
                if (item.OverrideSwitchSettings)
                {
                    schedule.ChangeSwitchSettings(item.Duration, item.Brightness);

                    if (item.Cycling)
                    {
                        schedule.CyclingOn(item.CycleOn, item.CycleOff);
                    }
                    else
                    {
                        schedule.CyclingOff();
                    }
                }

                // Both sun-event setters run for every schedule and receive the calculation
                // selectors along with the sun values.
                schedule.SetStartSunEvents(item.StartCalculation, item.StartSunEventDuration, item.StartSunEventAction, item.StartSunEvent);
                schedule.SetEndSunEvents(item.EndCalculation, item.TurnOffAt, item.SunEventDuration, item.SunEventAction, item.SunEvent);

                // BrightnessType is written straight onto the task data after all setters have
                // run.
                schedule.ScheduleTaskData.BrightnessType = item.BrightnessType;
                return schedule;
            }
            catch
            {
                // Don't override in any catch.
                throw;
            }
        }

        /// <summary>
        /// When editing or converting to a different schedule
        /// </summary>
        /// <returns></returns>
        public DTOScheduleNew Map(DBTableScheduleTask item)
        {
            // Reverse mapping, used to refill the form when a stored task is edited. It copies
            // field by field and sets neither SaveAction nor TaskScheduleId.
            if (item == null)
            {
                throw new ArgumentNullException("DBTableScheduleTask");
            }

            DBTableScheduleTaskData data = item.ScheduleTaskData;

            DTOScheduleNew newSchedule = new DTOScheduleNew();
            // Neuron and port ids are set through SetNeuronPortId rather than by direct
            // assignment, mirroring the UpdateNeuronPortId call in the other Map.
            newSchedule.SetNeuronPortId(data.NeuronId, data.PortId);

            newSchedule.StartOn = data.StartOn;
            newSchedule.OneTime = data.OneTime;
            newSchedule.Daily = data.Daily;
            newSchedule.RecurEveryNumberDays = data.RecurEveryNumberDays;
            newSchedule.Weekly = data.Weekly;
            newSchedule.RecurEveryNumberWeeks = data.RecurEveryNumberWeeks;
            newSchedule.DaysToRecureOn = data.DaysToRecureOn;

            newSchedule.StartCalculation = data.StartCalculation;
            newSchedule.StartSunEventDuration = data.StartSunEventDuration;
            newSchedule.StartSunEventAction = data.StartSunEventAction;
            newSchedule.StartSunEvent = data.StartSunEvent;

            newSchedule.OverrideSwitchSettings = data.OverrideSwitchSettings;
            newSchedule.EndCalculation = data.EndCalculation;
            newSchedule.TurnOffAt = data.TurnOffAt;
            newSchedule.SunEventDuration = data.SunEventDuration;
            newSchedule.SunEventAction = data.SunEventAction;
            newSchedule.SunEvent = data.SunEvent;
            newSchedule.Duration = data.Duration;
            newSchedule.Brightness = data.Brightness;
            newSchedule.BrightnessType = data.BrightnessType;

            newSchedule.Cycling = data.Cycling;
            newSchedule.CycleOn = data.CycleOn;
            newSchedule.CycleOff = data.CycleOff;

            newSchedule.EndDateSelected = data.EndDateSelected;
            newSchedule.EndAfterNumberOccurences = data.EndAfterNumberOccurences;
            newSchedule.EndOnThisDate = data.EndOnThisDate;

            return newSchedule;
        }

        /// <summary>
        /// Maps the specified schedule task list.
        /// </summary>
        /// <param name="sunRiseSetRequest"></param>
        /// <param name="display"></param>
        /// <param name="scheduleTaskList">The schedule task list.</param>
        /// <param name="savedEasySwitches"></param>
        /// <returns></returns>
        public List<DTOScheduleDay> Map(SunRiseSetRequest sunRiseSetRequest, ScheduleDisplayOccurence display, List<DBTableScheduleTask> scheduleTaskList, List<DBTableEasySwitch> savedEasySwitches)
        {
            // These are declared outside the task loop. A task that matches none of the three
            // recurrence branches keeps the previous task's type values, or -1 and empty text if
            // it is the first.
            int occurenceEnum = -1;
            string occurenceDisplay = string.Empty;

            var result = new List<DTOScheduleDay>();

            // Every sun calculation below sets its dates on this clone, never on
            // sunRiseSetRequest, and the one clone is reused for all tasks and dates.
            SunRiseSetRequest sunRiseSetRequestClone = sunRiseSetRequest.Clone();

            foreach (DBTableScheduleTask schedule in scheduleTaskList)
            {
                var taskName = schedule.TaskName();
                var taskNameDisplay = schedule.TaskNameDisplay();
                var runTimeDisplay = "None";
                var cyclingDisplay = "None";
                var brightnessDisplay = string.Empty;

                DBTableEasySwitch foundEs = null;
                DBTableScheduleTaskData taskData = schedule.ScheduleTaskData;

                // With no switch list, no lookup happens and each task keeps its stored settings
                // and the name from TaskNameDisplay.
                if (savedEasySwitches != null)
                {
                    // The first switch with the task's NeuronID is used. A task whose neuron has
                    // no saved switch is skipped, so it produces no rows.
                    foundEs = savedEasySwitches.Where(w => w.NeuronID == taskData.NeuronId).FirstOrDefault();
                    //If we can't find the neuron. It was deleted.
                    if (foundEs == null)
                    {
                        continue;
                    }

                    // The name is built for port index 0 (port A). When PortId is the text "1" it
                    // is rebuilt from port B.
                    taskNameDisplay = EasySwitchHelper.BuildSelectionKeyDescription(foundEs.NeuronID, 0, foundEs.PortA.Description, foundEs.PortA.PortUse == PortUseType.Group).Value;
                    if (taskData.PortId == "1")
                    {
                        //Is multi port, fil in port B details.
                        taskNameDisplay = EasySwitchHelper.BuildSelectionKeyDescription(foundEs.NeuronID, 1, foundEs.PortB.Description, foundEs.PortB.PortUse == PortUseType.Group).Value;
                    }

                    // This is the exception. We are viewing the saved runtime settings.
                    if (!taskData.OverrideSwitchSettings)
                    {
                        // Without an override, the port's saved settings replace the task's
                        // brightness, duration, cycling and end calculation. For PortId "1", port
                        // A is mapped first and port B then overwrites it.
                        Map(taskData, foundEs.PortA);
                        if (taskData.PortId == "1")
                        {
                            Map(taskData, foundEs.PortB);
                        }
                    }
                    else
                    {
                        // With an override, the task keeps its own run settings and takes only
                        // PortUse from the matching port.
                        taskData.PortUse = foundEs.PortA.PortUse.ToString();
                        if (taskData.PortId == "1")
                        {
                            taskData.PortUse = foundEs.PortB.PortUse.ToString();
                        }
                    }

                    //Only for display or we wouldn't know the requested.
                    if (foundEs.Group.HasGroups)
                    {
                        // For a grouped switch, this replaces the PortUse set just above, so the
                        // Lighting test below sees the group's display text instead.
                        taskData.PortUse = foundEs.Group.FunctionalityDisplay;
                        // Enum.Parse throws when Functionality names no GroupFunctionalityType
                        // member, and that exception ends the whole mapping.
                        var functionality = (GroupFunctionalityType)Enum.Parse(typeof(GroupFunctionalityType), foundEs.Group.Functionality);
                    }
                }


                // Brightness is shown only when PortUse is exactly "Lighting"; every other use
                // leaves the text empty.
                if (taskData.PortUse == "Lighting")
                {
                    brightnessDisplay = taskData.Brightness;
                }

                // The cycle on and off texts are converted to TimeSpans and turned into a phrase;
                // without cycling the display stays "None".
                if (taskData.Cycling)
                {
                    var cycleOn = taskData.CycleOn.ConvertToTimeSpan();
                    var cycleOff = taskData.CycleOff.ConvertToTimeSpan();
                    cyclingDisplay = DateTimeHelper.GetPlainEnglisthCycleTimePhrase(taskData.Cycling, cycleOn, cycleOff);
                }

                if (!String.IsNullOrWhiteSpace(taskData.Duration))
                {
                    runTimeDisplay = DateTimeHelper.GetPlainEnglishTimePhrase(DateTimeHelper.ConvertToTimeSpan(taskData.Duration));
                }

                var recur = new RecurrenceCalculator(taskData.StartOn, true);

                // #76 this is a fix because the recurrence generator does not like null.
                if (taskData.EndDateSelected == (int)ScheduleEndType.NoEndDate)
                {
                    taskData.EndOnThisDate = DateTime.MaxValue;
                }

                // Multiple with Daily takes priority over Weekly, and Single applies only to
                // one-time tasks. If display holds neither matching flag, no pattern method runs
                // before RecurringDates is read.
                if (display.HasFlag(ScheduleDisplayOccurence.Multiple) && taskData.Daily)
                {
                    occurenceEnum = 1;
                    occurenceDisplay = "Daily";
                    recur.Daily(taskData.EndOnThisDate, taskData.RecurEveryNumberDays);
                }
                else if (display.HasFlag(ScheduleDisplayOccurence.Multiple) && taskData.Weekly)
                {
                    occurenceEnum = 2;
                    occurenceDisplay = "Weekly";
                    // The stored int is cast straight to the DaysToRecurrceOn enum.
                    recur.Weekly(taskData.EndOnThisDate, (DaysToRecurrceOn)taskData.DaysToRecureOn, taskData.RecurEveryNumberWeeks);
                }
                else if (display.HasFlag(ScheduleDisplayOccurence.Single) && taskData.OneTime)
                {
                    occurenceEnum = 0;
                    occurenceDisplay = "OneTime";
                    recur.Single();
                }

                // The start sun-event settings are stored as ints and cast to their enums. They
                // are read once per task and then used for every date below.
                SunEventType type = (SunEventType)taskData.StartSunEvent;
                SunEventDurationType actionType = (SunEventDurationType)taskData.StartSunEventAction;
                TimeSpan offsetTime = DateTimeHelper.ConvertToTimeSpanHourMinuets(taskData.StartSunEventDuration);

                int sunCalcType = taskData.StartCalculation;
                // StartDate is formatted as day, abbreviated month, four-digit year and a 12-hour
                // time with AM or PM.
                string startOnDisplay = recur.StartDate.ToString("dd-MMM-yyyy hh:mm:ss tt");

                // One factory is created per task and shared by all of that task's dates.
                DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();

                foreach (DateTime rd in recur.RecurringDates)
                {
                    DTOScheduleDay day = new DTOScheduleDay();

                    DateTime runDateTime = rd;

                    // For a sun-event start, the recurrence date only picks the day. The start
                    // time becomes the ActualEndDateTime that CalculateSolarRunTime leaves on the
                    // clone, and its return value is not used here.
                    if (sunCalcType == (int)ScheduleStartType.SunEvent)
                    {
                        sunRiseSetRequestClone.ActivationDayTime = runDateTime.Date;
                        sunRiseSetRequestClone.SetDate(runDateTime.Date);

                        factory.CalculateSolarRunTime(sunRiseSetRequestClone, type, actionType, offsetTime);
                        runDateTime = sunRiseSetRequestClone.ActualEndDateTime;
                        day.ActualSunCalDateTime = sunRiseSetRequestClone.ActualSunCalDateTime;
                    }

                    // Run time is the gap from the start to the turn-off time on the same date. A
                    // negative gap moves the turn-off to the next day. For example, a 22:00 start
                    // with a 02:00 turn-off gives minus 20 hours, then 4 hours after adding a day.
                    if (taskData.EndCalculation == (int)DurationType.TurnOffAt)
                    {
                        TimeSpan offsetTimeEndCalc = DateTimeHelper.ConvertToTimeSpanHourMinuets(taskData.TurnOffAt);

                        DateTime turnOffAt = runDateTime.Date.Add(offsetTimeEndCalc);
                        TimeSpan runFor = turnOffAt.Subtract(runDateTime);

                        if (runFor.TotalSeconds < 0)
                        {
                            runFor = turnOffAt.AddDays(1).Subtract(runDateTime);
                        }

                        runTimeDisplay = DateTimeHelper.GetPlainEnglishTimePhrase(runFor);
                    }

                    else if (taskData.EndCalculation == (int)DurationType.SunEvent)
                    {
                        // Unlike the start case, ActivationDayTime gets the full start date and
                        // time. CalculateSolarRunTime's return value is read as a number of
                        // seconds.
                        sunRiseSetRequestClone.ActivationDayTime = runDateTime;
                        sunRiseSetRequestClone.SetDate(runDateTime.Date);

                        runTimeDisplay = DateTimeHelper.GetPlainEnglishTimePhrase(TimeSpan.FromSeconds(factory.CalculateSolarRunTime(sunRiseSetRequestClone, (SunEventType)taskData.SunEvent, (SunEventDurationType)taskData.SunEventAction, taskData.SunEventDuration.ConvertToTimeSpanHourMinuets())));
                    }
                    else
                    {
                        // Any other end calculation uses the fixed Duration text.
                        runTimeDisplay = DateTimeHelper.GetPlainEnglishTimePhrase(DateTimeHelper.ConvertToTimeSpan(taskData.Duration));
                    }

                    day.TaskId = schedule.TaskNameOnSchedule;
                    day.ScheduledDateTime = runDateTime;
                    day.FullDateTime = runDateTime.ToString("ddd dd-MMM-yyyy hh:mm:ss tt");
                    day.Day = runDateTime.ToString("ddd");
                    day.DateFormat = runDateTime.ToString("dd-MMM-yyyy");
                    day.TimeFormat = runDateTime.ToString("hh:mm:ss tt");
                    day.ScheduleType = occurenceEnum;
                    day.ScheduleTypeDisplay = occurenceDisplay;
                    day.ScheduleTaskData = taskData;
                    day.TaskNameDisplay = taskNameDisplay;
                    day.RunTimeDisplay = runTimeDisplay;
                    day.CyclingDisplay = cyclingDisplay;
                    day.StartOnDisplay = startOnDisplay;
                    day.BrightnessDisplay = brightnessDisplay;

                    // Rows that report ShouldHaveRun get the suffix added to their type text; all
                    // other fields stay the same.
                    if (day.ShouldHaveRun)
                    {
                        day.ScheduleTypeDisplay = string.Format("{0} shouldhaveran", occurenceDisplay);
                    }
                    result.Add(day);
                }
            }

            // Rows from all tasks are merged and sorted by time. OrderBy is stable, so rows with
            // the same time keep their task order.
            result = result.OrderBy(o => o.ScheduledDateTime).ToList();
            return result;
        }

        /// <summary>
        /// For each group item, the port is found from the switch with the same NeuronID and from
        /// PortId: "0" is port A, "1" is port B, and any other number is skipped. int.Parse throws
        /// on non-numeric text. The port with the longest run from startTime then has its end
        /// settings written onto taskData.
        /// </summary>
        public void SetLongestScheduleDuration(DBTableScheduleTaskData taskData, List<DBTableGroupItem> groupItems, List<DBTableEasySwitch> savedEasySwitches, DateTime startTime, SunRiseSetRequest sunRiseSetRequest)
        {
            DBTableEasyPort foundPortToUse = null;

            TimeSpan longestDuration = TimeSpan.FromSeconds(0);
            DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();
            for (int i = 0; i < groupItems.Count; i++)
            {
                DBTableEasySwitch foundEs = savedEasySwitches.Where(w => w.NeuronID.Equals(groupItems[i].NeuronID)).FirstOrDefault();

                if (foundEs != null)
                {
                    DBTableEasyPort foundPort = null;

                    if (int.Parse(groupItems[i].PortId) == 0)
                    {
                        foundPort = foundEs.PortA;
                    }
                    else if (int.Parse(groupItems[i].PortId) == 1)
                    {
                        foundPort = foundEs.PortB;
                    }

                    if (foundPort != null)
                    {
                        TimeSpan test;
                        DurationType durationType;

                        // The parse result is ignored. On failure durationType holds
                        // default(DurationType), and that member decides the branch taken.
                        Enum.TryParse<DurationType>(foundPort.Duration_Type, out durationType);

                        if (durationType == DurationType.TurnOffAt)
                        {
                            // This is the same next-day wrap as in the display loop: a turn-off
                            // earlier than startTime counts from the following day.
                            var dtm = DateTimeHelper.ConvertEndAtThisTime(foundPort.Duration_TurnOffAt, startTime);
                            test = dtm.Subtract(startTime);
                            if (test.TotalSeconds < 0)
                            {
                                test = dtm.AddDays(1).Subtract(startTime);
                            }
                        }
                        else if (durationType == DurationType.SunEvent)
                        {
                            // Unlike the display Map, this sets dates on the caller's
                            // sunRiseSetRequest itself, not on a clone.
                            sunRiseSetRequest.ActivationDayTime = startTime;
                            sunRiseSetRequest.SetDate(startTime.Date);

                            double results = 0;

                            SunEventType sunEventType;
                            SunEventDurationType  sunDurationType;

                            // If either sun text fails to parse, results stays 0. A zero length
                            // can never win, because the comparison below needs a strictly longer
                            // run.
                            if (Enum.TryParse<SunEventType>(foundPort.SunEvent_Type, out sunEventType) && Enum.TryParse<SunEventDurationType>(foundPort.SunEvent_DurationType, out sunDurationType))
                            {
                                results = factory.CalculateSolarRunTime(sunRiseSetRequest, sunEventType, sunDurationType, foundPort.SunEvent_Duration.ConvertToTimeSpanHourMinuets());
                            }

                            test = TimeSpan.FromSeconds(results);
                        }
                        else
                        {
                            test = DateTimeHelper.ConvertToTimeSpan(foundPort.Duration);
                        }

                        // The comparison is strict, so on a tie the earlier group item wins. If
                        // every length is zero, foundPortToUse stays null and taskData is left
                        // unchanged.
                        if (test > longestDuration)
                        {
                            longestDuration = test;
                            foundPortToUse = foundPort;
                        }
                    }
                }
            }

            if (foundPortToUse != null)
            {
                DurationType durationType;

                // Overwrite with whatever was slightly longer,
                if (Enum.TryParse<DurationType>(foundPortToUse.Duration_Type, out durationType))
                {
                    taskData.EndCalculation = (int)durationType;

                    if (durationType == DurationType.TurnOffAt)
                    {
                        var dtm = DateTimeHelper.ConvertEndAtThisTime(foundPortToUse.Duration_TurnOffAt, startTime);
                        // TurnOffAt is stored as the time since midnight of startTime's date,
                        // formatted as hh:mm. The hh format drops whole days, so a next-day 02:00
                        // still shows as "02:00".
                        longestDuration = dtm.Subtract(startTime.Date);
                        taskData.TurnOffAt = longestDuration.ToString(@"hh\:mm");
                    }
                    else if (durationType == DurationType.SunEvent)
                    {
                        SunEventType sunEventType;
                        // Each sun field is updated only when its own text parses; the duration
                        // text is copied as it stands.
                        if (Enum.TryParse<SunEventType>(foundPortToUse.SunEvent_Type, out sunEventType))
                        {
                            taskData.SunEvent = (int)sunEventType;
                        }

                        SunEventDurationType sedt;
                        if (Enum.TryParse<SunEventDurationType>(foundPortToUse.SunEvent_DurationType, out sedt))
                        {
                            taskData.SunEventAction = (int)sedt;
                        }

                        taskData.SunEventDuration = foundPortToUse.SunEvent_Duration;
                    }
                    else
                    {
                        // A fixed duration is copied as text, leaving the turn-off and sun fields
                        // as they were.
                        taskData.Duration = foundPortToUse.Duration;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the reply.
        /// </summary>
        /// <returns></returns>
        public void Map(PortSelectionResponse response, SunRiseSetRequest sunRiseSetRequest, ScheduleDisplayOccurence display, List<DBTableScheduleTask> scheduleTaskList, List<DBTableEasySwitch> savedEasySwitches)
        {
            // The expansion runs once, and its rows are split at midnight today. Rows from today
            // onward go to ScheduleDayList, rows from the thirty days before go to
            // ScheduleDayOldList, and older rows are dropped. AddRange appends, so repeated calls
            // add to whatever the lists already hold.
            var mappedScheduleList = Map(sunRiseSetRequest, display, scheduleTaskList, savedEasySwitches);
            response.ScheduleDayList.AddRange(ReturnOnlyToDayAndBeyondScheduleList(DateTime.Today, mappedScheduleList));
            response.ScheduleDayOldList.AddRange(ReturnOnlyPastScheduleList(DateTime.Today, mappedScheduleList));
        }

        /// <summary>
        /// Returns the only to day and beyond schedule list.
        /// </summary>
        /// <param name="returnFromThisDayOnWards">The return from this day on wards.</param>
        /// <param name="listToConvert">To convert.</param>
        /// <returns></returns>
        public List<DTOScheduleDay> ReturnOnlyToDayAndBeyondScheduleList(DateTime returnFromThisDayOnWards, List<DTOScheduleDay> listToConvert)
        {
            // The bound is inclusive, so a row exactly at the given time counts as current. Rows
            // are sorted by time, then by display name.
            var items = listToConvert.Where(w => w.ScheduledDateTime >= returnFromThisDayOnWards).
                    OrderBy(o => o.ScheduledDateTime).
                    ThenBy(o => o.TaskNameDisplay).ToList();
            return items;
        }

        /// <summary>
        /// Returns the past thirty days,
        /// </summary>
        /// <param name="returnFromThisDayOnWards">The return from this day on wards.</param>
        /// <param name="listToConvert">To convert.</param>
        /// <returns></returns>
        public List<DTOScheduleDay> ReturnOnlyPastScheduleList(DateTime returnFromThisDayOnWards, List<DTOScheduleDay> listToConvert)
        {
            // The window runs from thirty days before the given time up to, but not including,
            // that time. With today's midnight, it covers the thirty previous days, newest first.
            var toThisDate = returnFromThisDayOnWards.AddDays(-30);

            return listToConvert.Where(w => w.ScheduledDateTime >= toThisDate && w.ScheduledDateTime < returnFromThisDayOnWards).
                OrderByDescending(o => o.ScheduledDateTime).
                     ThenBy(o => o.TaskNameDisplay).ToList();
        }

        /// <summary>
        /// Copies a port's saved run settings onto task data. The enum texts go through ParseEnum,
        /// and the turn-off display text is derived from the converted turn-off date and time.
        /// </summary>
        private void Map(DBTableScheduleTaskData taskData, DBTableEasyPort easyPortOnDisk)
        {
            taskData.Brightness = easyPortOnDisk.Dimming;
            taskData.Duration = easyPortOnDisk.Duration;

            // Empty or whitespace Cycle means no cycling. Otherwise only "EA_Activity_On" or
            // "true", in any letter case, turns cycling on.
            if (string.IsNullOrWhiteSpace(easyPortOnDisk.Cycle))
            {
                taskData.Cycling = false;
            }
            else
            {
                taskData.Cycling = easyPortOnDisk.Cycle.Equals("EA_Activity_On", StringComparison.OrdinalIgnoreCase) || easyPortOnDisk.Cycle.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            //   CycleOn = true || CycleOn = EA_Activity_On
            taskData.CycleOn = easyPortOnDisk.Cycle_ON;
            taskData.CycleOff = easyPortOnDisk.Cycle_OFF;

            taskData.PortUse = easyPortOnDisk.Use;
            taskData.EndCalculation = (int)easyPortOnDisk.Duration_Type.ParseEnum<DurationType>();
            // A null reference time is passed here, whereas SetLongestScheduleDuration passes its
            // startTime.
            taskData.TurnOffAtDateTime = DateTimeHelper.ConvertEndAtThisTime(easyPortOnDisk.Duration_TurnOffAt, null);
            taskData.TurnOffAt = DateTimeHelper.GetDateTimeDisplay(taskData.TurnOffAtDateTime);
            taskData.SunEventDuration = easyPortOnDisk.SunEvent_Duration;
            taskData.SunEventAction = (int)easyPortOnDisk.SunEvent_DurationType.ParseEnum<SunEventDurationType>();
            taskData.SunEvent = (int)easyPortOnDisk.SunEvent_Type.ParseEnum<SunEventType>();
        }

        private void MapOverride(DBTableScheduleTaskData taskData, DBTableEasyPort easyPortOnDisk)
        {
        }
    }
}
