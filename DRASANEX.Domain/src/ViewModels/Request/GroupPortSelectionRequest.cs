using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class GroupPortSelectionRequest : BaseRequest
    {
        public GroupPortSelectionRequest()
        {
            this.Column = "neuronid";
            this.OrderBy = "asc";
        }

        /// <summary>
        /// Column Header to Order by 
        /// </summary>
        public string Column { get; set; }

        public string OrderBy { get; set; }

    }
}
