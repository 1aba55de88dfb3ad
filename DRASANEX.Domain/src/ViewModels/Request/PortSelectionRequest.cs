using System;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class PortSelectionRequest : BaseRequest
    {
        public PortSelectionRequest()
        {
            this.ScheduleToDisplay = ScheduleDisplayOccurence.Combined;
        }


        public string OptionValue { get; set; }

        public string ScheduleGuid { get; set; }

        public ScheduleDisplayOccurence ScheduleToDisplay { get; set; }

        /// <summary>
        /// Only used when OptionValue when is Today from calendar - allow user to decide to see all for the year or just todays ONs and Offs
        /// </summary>
        public bool ShowAll { get; set; }
    }
}
