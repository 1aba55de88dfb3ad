using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class PortSelectionByDateRequest : BaseRequest
    {
        public PortSelectionByDateRequest()
        {
            this.ListNextOnsOnly = false;
            this.UseExactTime = false;
        }


        public DateTime SelectedDay { get; set; }

        public bool ListNextOnsOnly { get; set; }


        /// <summary>
        /// on demo for second interval we need exact time to match
        /// </summary>
        public bool UseExactTime { get; set; }


    }
}
