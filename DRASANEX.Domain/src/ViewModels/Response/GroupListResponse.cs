/*
 * Carries a group list back with its row and group identifiers; the list starts empty, so
 * HasGroupList reads false instead of failing.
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
    public class GroupListResponse: BaseResponse
    {
        public GroupListResponse()
        {
            this.GroupList = new List<DTOGroupItem>();
        }

        /// <summary>
        /// Counts the list, so GroupList must stay non-null whenever this is read.
        /// </summary>
        public bool HasGroupList { get { return this.GroupList.Count > 0; } }

        public List<DTOGroupItem> GroupList { get; set; }

        public int RowId { get; set; }

        public string GroupId { get; set; }


    }
}
