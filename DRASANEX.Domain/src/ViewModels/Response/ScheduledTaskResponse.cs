/*
 * Returns scheduled task table rows in a list that starts empty, so an unfilled response holds an
 * empty list rather than null.
 */
using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.DBTables;


namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class ScheduledTaskResponse : BaseResponse
    {
        public ScheduledTaskResponse()
        {
            this.TaskScheduleList = new List<DBTableScheduleTask>();
        }

        public List<DBTableScheduleTask> TaskScheduleList { get; set; }
    }

}
