/*
 * Returns switch table rows behind an IEnumerable, so callers get no Count and must enumerate; the
 * constructor supplies an empty list.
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
    public class SwitchDataGetResponse : BaseResponse
    {
        public SwitchDataGetResponse()
        {
            this.SwitchList = new List<DTODataTableRow_EasySwitch>();
        }

        public IEnumerable<DTODataTableRow_EasySwitch> SwitchList { get; set; }

    }

}
