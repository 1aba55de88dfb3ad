/*
 * Turns calculated switch runtimes into stored schedule tasks and starts the series. For each
 * runtime, its ScheduleNew is mapped to a task tagged with the shared schedule id and the process
 * fields, then saved. The resulting task name is written back to the runtime's switch. Only the
 * task of the Sequence 0 entry is then run.
 */
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Response;
using System;
using System.Collections.Generic;

namespace DRASANEX.App.Manager
{
    public class RunTimeScheduler
    {
        private SharedApplicationRepository _repository;
        DBTableScheduleTaskFactory _scheduleTaskFactory;
        public RunTimeScheduler(SharedApplicationRepository repository)
        {
            _repository = repository;
            _scheduleTaskFactory = new DBTableScheduleTaskFactory();
        }

        public void ScheduleItems(string scheduleId, List<SwitchRuntime> runtimeList)
        {
            this.addToSchedule(scheduleId, runtimeList);
        }
        public void Remove(string scheduleId)
        { 
        
        }

        private void addToSchedule(string scheduleId, List<SwitchRuntime> runtimeList)
        {
            string firstSwitchTimeName = "";
            foreach (var gi in runtimeList)
            {
                // A fresh response for each entry receives the task name that Save assigns.
                ScheduleNewResponse groupResults = new ScheduleNewResponse();
                var tskGroup = _scheduleTaskFactory.Map(gi.SwitchRuntimeResult.ScheduleNew);
                tskGroup.GroupGuid = scheduleId;
                // Set ProcessExecuted and ProcessExecutedBy before ScheduleItems, because they are
                // copied into every task.
                tskGroup.ProcessExecuted = this.ProcessExecuted;
                tskGroup.ProcessExecutedBy = this.ProcessExecutedBy;
                _repository.ScheduleStore.Save(tskGroup, groupResults);
                gi.Switch.TaskScheduleName = groupResults.TaskScheduleName;
                // If several entries have Sequence 0, the last one's task is the one run.
                if (gi.Sequence == 0)
                {
                    firstSwitchTimeName = gi.Switch.TaskScheduleName;
                }
            }
            // Nothing is run when no entry has Sequence 0.
            if (!String.IsNullOrEmpty(firstSwitchTimeName))
            {
                this._repository.ScheduleStore.Run(firstSwitchTimeName);
            }
        }


        public string ProcessExecuted
        { get; set; }

        public string ProcessExecutedBy
        { get; set; }
    }
}
