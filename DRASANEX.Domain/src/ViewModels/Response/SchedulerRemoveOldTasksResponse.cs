/*
 * Reports how many old tasks were found for deletion and whether the delete actually ran.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class SchedulerRemoveOldTasksResponse : BaseResponse
    {
        public SchedulerRemoveOldTasksResponse()
        {
        }

        public int ToBeDeletedCount { get; set; } 

        public bool DeleteExecuted { get; set; }
    }
}
