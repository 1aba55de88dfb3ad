/*
 * Contract for stored schedule tasks, found by neuron id and port or by exact task name, with
 * update, purge and run operations.
 */
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using System;
using System.Collections.Generic;

namespace DRASANEX.Domain
{
    public interface ISchedulerRepository
    {
        /// <summary>
        /// Results come back through the response argument because Save returns void;
        /// RemoveInactiveTasks works the same way.
        /// </summary>
        void Save(DBTableScheduleTask scheduleTask, ScheduleNewResponse response);

        List<DBTableScheduleTask> Get(string neuronId, string port);

        List<DBTableScheduleTask> GetAll();

        void Delete(string neuronId, string port);

        List<DBTableScheduleTask> Find(string neuronId, string port);

        /// <summary>
        /// The one-string overloads of Get and Delete take an exact task name; the two-string
        /// overloads take a neuron id and a port.
        /// </summary>
        DBTableScheduleTask Get(string scheduleTaskExactName);
        void Delete(string scheduleTaskExactName);

        void UpdateNextOn(string scheduleTaskExactName, DateTime nextTurnOn);

        void RemoveInactiveTasks(SchedulerRemoveOldTasksRequest request, SchedulerRemoveOldTasksResponse response);

        void RemoveAllTask();

        void DeleteGroup(string groupGuid);
        void PurgingOldSchedules(DateTime limitDate);
        void PurgingOrphanedSchedules(List<string> neuronIds);
        void Run(string taskName);
    }
}
