using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class PortSelectionResponse : BaseResponse
    {
        public PortSelectionResponse()
        {
            this.ScheduleDayList = new List<DTOScheduleDay>();
            this.ScheduleDayOldList = new List<DTOScheduleDay>();
        }

        public bool HasData { get { return this.ScheduleDayList.Count > 0; } }

        /// <summary>
        /// Data To be Displayed
        /// </summary>
        public List<DTOScheduleDay> ScheduleDayList { get; set; }

        public bool HasOldData { get { return this.ScheduleDayOldList.Count > 0; } }

        /// <summary>
        /// Data To be Displayed
        /// </summary>
        public List<DTOScheduleDay> ScheduleDayOldList { get; set; }
    }

}
