/*
 * Reports whether a schedule was saved and under which task schedule name; Saved starts false
 * until a handler sets it.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class ScheduleNewResponse : BaseResponse
    {
        public ScheduleNewResponse()
        {
            this.Saved = false;
        }

        public bool Saved { get; set; }

        public string TaskScheduleName { get; set; }

    }

}
