/*
 * Passes schedule task operations through to a schedule task factory, which does the storing,
 * running, lookup, deletion and purging. The repository itself only derives the task name in Save
 * and deletes each match in Delete by neuron ID and port. The parameterless constructor supplies a
 * default ScheduleTaskFactory.
 */
using System;
using System.Collections.Generic;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Data.Factories;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Request;

namespace DRASANEX.Data
{
    public class SchedulerRepository : ISchedulerRepository
    {
        private LogService _log;
        private ScheduleTaskFactoryBase factory = null;

        public SchedulerRepository() : this(new ScheduleTaskFactory())
        {}

        /// <summary>
        /// Keeps the given factory as the only dependency; every public method forwards to it.
        /// </summary>
        public SchedulerRepository(ScheduleTaskFactory scheduleTaskFactory)
        {
            _log = new LogService(this.GetType());
            try
            {
                this.factory = scheduleTaskFactory;
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
            }
        }

        /// <summary>
        /// Builds the factory action from the task, takes the name from the task itself and saves
        /// the action under that name. TaskScheduleName is filled in before the save, while Saved
        /// is set only if the save returns without throwing.
        /// </summary>
        public void Save(DBTableScheduleTask scheduleTask, ScheduleNewResponse response)
        {
            var action = this.factory.Create(scheduleTask);

            response.TaskScheduleName = scheduleTask.TaskName();

            this.factory.Save(response.TaskScheduleName, action);
            response.Saved = true;
        }

        public void Run(string taskName)
        {
            this.factory.Run(taskName);
        }

        public List<DBTableScheduleTask> Get(string neuronId, string port)
        {
            return this.factory.FindAll(neuronId, port);
        }

        public List<DBTableScheduleTask> GetAll()
        {
            return this.factory.GetAll();
        }

        /// <summary>
        /// Looks up every task for the neuron ID and port and deletes each one by its name on the
        /// schedule; when nothing matches, nothing is deleted.
        /// </summary>
        public void Delete(string neuronId, string port)
        {
            var tasksFound = Find(neuronId, port);
            foreach(var task in tasksFound)
            {
                this.factory.Delete(task.TaskNameOnSchedule);
            }
        }

        /// <summary>
        /// Builds a throwaway task with the current time, the end-after-occurrences type and a
        /// count of zero, only to get the name TaskName produces for that neuron ID and port.
        /// </summary>
        private string getTaskName(string neuronId, string port)
        {
            var task = new DBTableScheduleTask();
            task.Initalise(neuronId, port, DateTime.Now, ScheduleEndType.EndAfterNumberOccurences, 0, null);

            return task.TaskName();
        }

        /// <summary>
        /// Performs the same factory lookup as Get(neuronId, port).
        /// </summary>
        public List<DBTableScheduleTask> Find(string neuronId, string port)
        {
            return this.factory.FindAll(neuronId, port);
        }

        public DBTableScheduleTask Get(string scheduleTaskExactName)
        {
            return this.factory.Get(scheduleTaskExactName);
        }

        public void Delete(string scheduleTaskExactName)
        {
            this.factory.Delete(scheduleTaskExactName);
        }

        public void UpdateNextOn(string scheduleTaskExactName, DateTime nextTurnOn)
        {
            this.factory.UpdateNextOn(scheduleTaskExactName, nextTurnOn);
        }

        public void RemoveInactiveTasks(SchedulerRemoveOldTasksRequest request, SchedulerRemoveOldTasksResponse response)
        {
            this.factory.RemoveOldSchedules(request, response);
        }

        public void RemoveAllTask()
        {
            this.factory.DeleteAllTasks();
        }

        public void DeleteGroup(string groupGuid)
        {
            this.factory.DeleteGroupTasks(groupGuid);
        }

        public void PurgingOldSchedules(DateTime limitDate)
        {
            this.factory.PurgingOldSchedules(limitDate);
        }

        public void PurgingOrphanedSchedules(List<string> neuronIds)
        {
            this.factory.PurgingOrphanedSchedules(neuronIds);
        }
    }
}
