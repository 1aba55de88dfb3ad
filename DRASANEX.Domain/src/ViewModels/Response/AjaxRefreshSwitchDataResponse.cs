/*
 * Reply that returns one refreshed switch row together with its table row id.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using DRASANEX.Domain.ViewModels.Web.DTO;

    /// <summary>
    /// This is used with the AjaxController, AjaxRefreshSwitchData JSON
    /// </summary>
    [System.Serializable]
    public class AjaxRefreshSwitchDataResponse : BaseResponse
    {
        public int RowId { get; set; }

        public DTODataTableRow_EasySwitch SwitchData { get; set; }
    }
}
