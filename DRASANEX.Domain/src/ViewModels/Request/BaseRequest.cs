using System;
using DRASANEX.Domain.ViewModels.SignalHub;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Raw for a generic Request except, request will be a bit more specific in 
    /// controllers and their methods 
    /// </summary>
    [Serializable]
    public class BaseRequest
    {
        public BaseRequest()
        {
            this.HubItem = new HubAction();

        }



        public HubAction HubItem { get; set; }


    }
}
