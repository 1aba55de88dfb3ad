using System;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class SwitchDataRequest: BaseRequest
    {
        public int RowId { get; set; }

        public DTOEasySwitchPort SwitchData { get; set; }


    }
}
