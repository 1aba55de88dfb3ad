/*
 * Returns the list of existing devices. The object returned by DeviceAllList becomes the response
 * directly; the request is never read, so any request type is accepted.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class DeviceExistingList : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceExistingList(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }
 
        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            messageResponse.Response = _eaWebsiteApp.DeviceAllList();
        }
    }
}
