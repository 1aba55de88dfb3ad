using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// Used for Response of Controllers Item List of Selectable options
    /// </summary>
    [Serializable]
    public class SelectionListResponse: BaseResponse
    {
        public SelectionListResponse()
        {
            this.SelectionListing = new List<DTOKeyValueItem>();
        }


        public List<DTOKeyValueItem> SelectionListing { get; set; }

        public bool HasData { get { return this.SelectionListing.Count > 0; } }
    }

}
