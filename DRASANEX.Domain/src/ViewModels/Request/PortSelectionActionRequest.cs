using System;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class PortSelectionActionRequest : BaseRequest
    {
        public PortSelectionActionRequest()
        {
            this.SaveData = new DTOScheduleNew();
        }


        public PortSelectionActionType Action { get; set; }

        public string ScheduleTaskId { get; set; }

        public DateTime SelectedDate { get; set; }

        public DTOScheduleNew SaveData { get; set; }
    }
}
