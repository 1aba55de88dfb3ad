using System;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class SwitchMaintenanceResponse : BaseResponse
    {

        public SwitchMaintenanceResponse()
        {
        }


    }

}
