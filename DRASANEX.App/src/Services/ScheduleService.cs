/*
 * Keeps the start dates of scheduled tasks in step with sun events and prepares schedule lists for
 * display. For each schedule whose start calculation is a sun event, the date is recomputed from
 * Clone() of the shared sunrise/sunset request through the solar run-time calculation.
 * CheckNextOnAllSchedules writes changed start dates back to the schedule store.
 * GetTaskScheduleList only sets display fields on the tasks it returns. All schedules, switches
 * and sun data come from the repository passed to the constructor.
 */
using System;
using System.Linq;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.CrossCutter.Noaa;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Services
{
    public class ScheduleService
    {
        private SharedApplicationRepository _repository;
        private LogService _log;

        public ScheduleService(SharedApplicationRepository repository)
        {
            _repository = repository;
            _log = new LogService(GetType());
        }

        /// <summary>
        /// Loop through the schedules and update the next scheduled day to run.
        /// We need to this when EA starts and if the computer was off and missed the sun event to run. 
        /// We don't want to wait until a new Sun event for the schedule to trigger.
        /// </summary>
        public void CheckNextOnAllSchedules()
        {
            _log.Info("Start - Checking all schedules to ensure 'StartOn' is correct");
            try
            {
                var schedules = _repository.ScheduleStore.GetAll();
                // A failed save is logged and the loop goes on. An exception, however, skips every
                // remaining schedule, and only its message is logged.
                foreach (var scheduleTask in schedules)
                {
                    // The old value is kept so the store is written only when CheckNextOn actually
                    // moved the date, not for every schedule.
                    var originalStart = scheduleTask.ScheduleTaskData.StartOn;

                    CheckNextOn(scheduleTask);

                    //save if changed
                    if (!originalStart.Equals(scheduleTask.ScheduleTaskData.StartOn))
                    {
                        _log.Info("Schedule: {0} - reset.  Original StartDay: {1} - Changed to: {2}", scheduleTask.TaskNameDisplay(), originalStart, scheduleTask.ScheduleTaskData.StartOn);
                        var response = new ScheduleNewResponse();
                        _repository.ScheduleStore.Save(scheduleTask, response);
                        if (response.HasErrors)
                        {
                            _log.Error(string.Join("|", response.Errors));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
            }
            finally
            {
                _log.Info("Finished - Checking all schedules");
            }
        }

        /// <summary>
        /// If the sun event is active, update the next scheduled run
        /// </summary>
        /// <param name="scheduleTask"></param>
        internal void CheckNextOn(DBTableScheduleTask scheduleTask)
        {
            // Schedules with any other start type are left unchanged, so CheckNextOnAllSchedules
            // never saves them.
            if (scheduleTask.ScheduleTaskData.StartCalculation == (int)ScheduleStartType.SunEvent)
            {
                var scheduleName = scheduleTask.TaskNameDisplay();

                _log.Info("Sun event found - Checking next scheduled day - {0}", scheduleName);
                var dbo = scheduleTask.ScheduleTaskData;
                // Each schedule starts from Clone() of the shared request, and its result is read
                // from that object's ActualEndDateTime after the calculation.
                var calcDate = _repository.SunRiseSetRequest.Clone();
                calcDate.SetActivationDayAndSetDay();
                // The stored integers are cast to the enums that CalculateSolarRunTime expects,
                // and StartSunEventDuration is turned into a TimeSpan offset.
                var sunEvent = (SunEventType)dbo.StartSunEvent;
                var sunEventDuration = (SunEventDurationType)dbo.StartSunEventAction;
                var sunEventOffset = DateTimeHelper.ConvertToTimeSpanHourMinuets(dbo.StartSunEventDuration);

                var service = new DBTableEasySwitchFactory();
                service.CalculateSolarRunTime(calcDate, sunEvent, sunEventDuration, sunEventOffset);
                // StartOn changes in memory only; saving it is up to the caller.
                dbo.StartOn = calcDate.ActualEndDateTime;
                _log.Schedule("Found this sun event '{0}', next scheduled run will be on this start day: {1}", scheduleName, dbo.StartOn);
            }
        }
        
        /// <summary>
        /// Get the list of Schedules and calculate the next run date and also get the port description
        /// </summary>
        /// <param name="response"></param>
        internal void GetTaskScheduleList(ScheduledTaskResponse response)
        {
            // Switches are loaded once and matched to each task by NeuronID. A task with no
            // matching switch gets no PortDescription here.
            var switches = _repository.FileDataSwitch.GetEasySwitches();

            // The list is set on the response first, so the loop below fills in the very task
            // objects the caller receives.
            response.TaskScheduleList = _repository.ScheduleStore.GetAll();
            foreach (var task in response.TaskScheduleList)
            {
                //next Schedule run date
                GetNextScheduledOnDate(task);

                var easySwitch = switches.Where(w => w.NeuronID == task.ScheduleTaskData.NeuronId).FirstOrDefault();
                if (easySwitch != null)
                {
                    // PortId "0" maps to port A and "1" to port B; any other value leaves
                    // PortDescription as it was.
                    if (task.ScheduleTaskData.PortId.Equals("0"))
                    {
                        task.PortDescription = easySwitch.PortA.Description;
                    }else if (task.ScheduleTaskData.PortId.Equals("1"))
                    {
                        task.PortDescription = easySwitch.PortB.Description;
                    }
                }
            }
        }

        /// <summary>
        /// Get the display of the next scheduled on date to run 
        /// </summary>
        /// <param name="scheduleTask"></param>
        internal void GetNextScheduledOnDate(DBTableScheduleTask scheduleTask)
        {
            var dbo = scheduleTask.ScheduleTaskData;
            // NextRunTime is the default. Sun-event schedules replace it with a freshly calculated
            // time, the same way CheckNextOn computes StartOn, but nothing is saved.
            scheduleTask.NextScheduleRunDate = scheduleTask.NextRunTime;

            if (dbo.StartCalculation == (int)ScheduleStartType.SunEvent)
            {
                // Uses the same steps as CheckNextOn, but the result goes only into the display
                // field NextScheduleRunDate and StartOn is not touched.
                var calcDate = _repository.SunRiseSetRequest.Clone();
                calcDate.SetActivationDayAndSetDay();
                var sunEvent = (SunEventType)dbo.StartSunEvent;
                var sunEventDuration = (SunEventDurationType)dbo.StartSunEventAction;
                var sunEventOffset = DateTimeHelper.ConvertToTimeSpanHourMinuets(dbo.StartSunEventDuration);

                var service = new DBTableEasySwitchFactory();
                service.CalculateSolarRunTime(calcDate, sunEvent, sunEventDuration, sunEventOffset);
                scheduleTask.NextScheduleRunDate = calcDate.ActualEndDateTime;
            }
        }
    }
}
