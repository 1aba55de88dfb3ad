using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.DBTables;


namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>

    [Serializable]
    public class GroupPortSelectionResponse: BaseResponse
    {
        public GroupPortSelectionResponse()
        {
            this.PortSelectionList = new List<DBTableGroupItem>();
        }

        public bool HasPortSelectionList { get { return this.PortSelectionList.Count > 0; } }

        /// <summary>
        /// All Records of Group Details
        /// </summary>
        public List<DBTableGroupItem> PortSelectionList { get; set; }

    }
}
