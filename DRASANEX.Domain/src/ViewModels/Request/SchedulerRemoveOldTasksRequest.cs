using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class SchedulerRemoveOldTasksRequest : BaseRequest
    {
        public SchedulerRemoveOldTasksRequest()
        {
            this.DateTimeMarker = DateTime.Now;
        }


        public bool DeleteItems { get; set; }

        /// <summary>
        /// Anything in the Past That hasn't been Processed
        /// </summary>
        public DateTime DateTimeMarker { get; set; }



    }
}
