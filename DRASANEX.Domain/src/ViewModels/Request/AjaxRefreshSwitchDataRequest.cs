using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class AjaxRefreshSwitchDataRequest : BaseRequest
    {
        public string SwitchId { get; set; }

        public int RowId { get; set; }


        public string DeviceID
        {
            get { return this.SwitchId.Split('_')[1]; }
        }

        public int PortID
        {
            get
            {
                return Convert.ToInt32(this.SwitchId.Split('_')[2]);
            }
        }

    }
}
