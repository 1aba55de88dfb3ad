/*
 * Triggers DeviceReloadFromFiles. Neither request nor response is touched, so the message's
 * Response is left unchanged.
 */
using DRASANEX.Domain.Message;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    public class DeviceReloadCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public DeviceReloadCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            _eaWebsiteApp.DeviceReloadFromFiles();
        }
    }
}
