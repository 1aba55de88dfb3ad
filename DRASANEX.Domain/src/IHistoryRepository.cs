/*
 * Contract for schedule run history: add an entry from a task, list one task's entries, and delete
 * entries by a maxHistoryDate integer.
 */
using DRASANEX.Domain.ViewModels.DBTables;
using System.Collections.Generic;

namespace DRASANEX.Domain
{
    public interface IHistoryRepository
    {
        void AddScheduleRunningHistory(DBTableScheduleTask scheduleTask);
        List<DBTableScheduleRunningHistory> GetScheduleRunningHistory(string scheduleTaskName, int maxHistoryDate);
        void DeleteScheduleRunningHistory(int maxHistoryDate);
    }
}
