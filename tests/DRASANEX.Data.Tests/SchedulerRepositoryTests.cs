/*
 * Tests SchedulerRepository, which keeps schedules in the TaskScheduler folder. The constructor
 * empties that folder and creates a fresh repository for each test. newSchedule maps a
 * website-style DTO through DBTableScheduleTaskFactory. save stores the result and returns the
 * task name the repository chose. Schedules are found, deleted and purged by neuron ID and port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Web.DTO;
using Xunit;

namespace DRASANEX.Data.Tests
{
    /// <summary>
    /// Schedules kept by the Task Scheduler stand-in in the TaskScheduler folder under the test output folder.
    /// </summary>
    public class SchedulerRepositoryTests
    {
        /// <summary>
        /// A new repository for each test, created after the folder is cleared.
        /// </summary>
        private readonly SchedulerRepository _repository;

        public SchedulerRepositoryTests()
        {
            TestFolders.Clean("TaskScheduler");
            _repository = new SchedulerRepository();
        }

        /// <summary>
        /// A schedule as the website sends it and EAWebsiteApplication.ScheduleSave maps it.
        /// </summary>
        private static DBTableScheduleTask newSchedule(string neuronIdPortId, DateTime startOn, bool daily)
        {
            // Every schedule here repeats every 2 days, ends after 3 occurrences and runs for 10
            // minutes at brightness 80. OneTime is always the opposite of daily.
            return new DBTableScheduleTaskFactory().Map(new DTOScheduleNew
            {
                NeuronIdPortId = neuronIdPortId,
                StartOn = startOn,
                OneTime = !daily,
                Daily = daily,
                RecurEveryNumberDays = 2,
                EndDateSelected = (int)ScheduleEndType.EndAfterNumberOccurences,
                EndAfterNumberOccurences = 3,
                OverrideSwitchSettings = true,
                EndCalculation = (int)DurationType.Duration,
                Duration = "0 00:10:00",
                Brightness = "80"
            });
        }

        /// <summary>
        /// The test fails here if Save does not set Saved. The returned name is compared with the
        /// names that GetAll and Find report.
        /// </summary>
        private string save(DBTableScheduleTask schedule)
        {
            var response = new ScheduleNewResponse();
            _repository.Save(schedule, response);
            Assert.True(response.Saved);
            return response.TaskScheduleName;
        }

        [Fact]
        public void SavesADailyScheduleAndFindsItByItsSwitchPort()
        {
            // Tomorrow at 06:00 is still in the future, so NextRunTime equals the start. The three
            // runs fall on the start, 2 days later and 4 days later, so the end date is startOn
            // plus 4 days.
            var startOn = DateTime.Today.AddDays(1).AddHours(6);
            var schedule = newSchedule("0503B6947400_1", startOn, true);
            var taskName = save(schedule);

            // The id "0503B6947400_1" combines neuron ID and port. Find matches the port exactly,
            // so port "0" finds nothing.
            Assert.Empty(_repository.Find("0503B6947400", "0"));
            var found = _repository.Find("0503B6947400", "1").Single();
            Assert.Equal(taskName, found.TaskNameOnSchedule);
            Assert.Equal(schedule.ScheduleTaskId, found.ScheduleTaskId);
            Assert.True(found.IsActive);
            Assert.Equal(startOn, found.NextRunTime);
            Assert.True(found.ScheduleTaskData.Daily);
            Assert.Equal(new[] { "1", "0 00:10:00", "80" }, new[] { found.ScheduleTaskData.PortId, found.ScheduleTaskData.Duration, found.ScheduleTaskData.Brightness });
            // The third run, every second day.
            Assert.Equal(startOn.AddDays(4), found.ScheduleTaskData.EndOnThisDate);

            // Delete by neuron ID and port removes the only schedule.
            _repository.Delete("0503B6947400", "1");
            Assert.Empty(_repository.GetAll());
        }

        [Fact]
        public void CountsAndPurgesSchedulesThatWillNotRunAgain()
        {
            // Three one-time schedules: 10 days ago, 3 days ago and tomorrow. The first two will
            // not run again.
            save(newSchedule("0503B6947400_0", DateTime.Now.AddDays(-10), false));
            var recent = save(newSchedule("0503B6947400_0", DateTime.Now.AddDays(-3), false));
            var coming = save(newSchedule("0503B6947401_1", DateTime.Now.AddDays(1), false));

            var response = new SchedulerRemoveOldTasksResponse();
            // With DeleteItems false, RemoveInactiveTasks only counts the two past schedules and
            // deletes none.
            _repository.RemoveInactiveTasks(new SchedulerRemoveOldTasksRequest { DeleteItems = false }, response);
            Assert.Equal(2, response.ToBeDeletedCount);
            Assert.Equal(3, _repository.GetAll().Count);

            // As the service's clean-up does: schedules past the purge limit, then those of switches no longer known.
            _repository.PurgingOldSchedules(DateTime.Now.AddDays(-7));
            Assert.Equal(new[] { recent, coming }.OrderBy(n => n), _repository.GetAll().Select(t => t.TaskNameOnSchedule).OrderBy(n => n));
            // The list names the neuron IDs still known. Schedules of 0503B6947400 are removed,
            // leaving only the coming one.
            _repository.PurgingOrphanedSchedules(new List<string> { "0503B6947401" });
            Assert.Equal(new[] { coming }, _repository.GetAll().Select(t => t.TaskNameOnSchedule));
        }
    }
}
