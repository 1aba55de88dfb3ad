using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronus  Methods being called
    /// </summary>
    [Serializable]
    public class SwitchMaintenanceRequest : BaseRequest
    {

        public SwitchMaintenanceRequest()
        {
            this.ID = string.Empty;
            this.AddSwitch = false;
            this.DeleteSwitch = false;

        }

        public string ID { get; set; }

        public string AddVersion { get; set; }

        public bool AddSwitch { get; set; }

        public bool DeleteSwitch { get; set; }

    }
}
