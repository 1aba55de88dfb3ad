/*
 * Returns one switch row with its row ID and whether it belongs to a group; SwitchData stays null
 * until set.
 */
using System;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class SwitchDataResponse: BaseResponse
    {
        public int RowId { get; set; }

        public bool IsInGroup { get; set; }

        public DTODataTableRow_EasySwitch SwitchData { get; set; }

        public SwitchDataResponse()
        {
        }

    }

}
