using System;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class ScheduleNewRequest : BaseRequest
    {
        public ScheduleNewRequest()
        {
        }

        public DTOScheduleNew dtoScheduleNew { get; set; }

        public bool OverrideDemoMode { get; set; }

        public string ScheduleTaskId { get; set; }


    }
}
