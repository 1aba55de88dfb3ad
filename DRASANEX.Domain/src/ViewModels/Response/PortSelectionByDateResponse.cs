/*
 * Returns the schedule days for a selected date; HasScheduleDayList counts the list, which starts
 * empty, so it stays false until days are added.
 */
using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class PortSelectionByDateResponse: BaseResponse
    {
        public PortSelectionByDateResponse()
        {
            this.ScheduleDayList = new List<DTOScheduleDay>();
        }

        public bool HasScheduleDayList { get { return this.ScheduleDayList.Count > 0; } }

        public List<DTOScheduleDay> ScheduleDayList { get; set; }
    }
}
