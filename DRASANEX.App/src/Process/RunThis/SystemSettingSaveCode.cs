/*
 * Saves the system settings carried by the request through the application. Only the
 * SystemSettings member is used, and no response object is set.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;

namespace DRASANEX.App.Process.RunThis
{
    public class SystemSettingSaveCode : RunThisBase
    {
        public SystemSettingSaveCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
        public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            var request = (SystemSettingRequest)messageRequest.Request;
            _eaWebsiteApp.SettingsSave(request.SystemSettings);
        }
    }
}
