/*
 * Reads the system settings from the application into a new SystemSettingResponse and returns it.
 * The incoming request is ignored, so any request type is accepted.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis
{
    public class SystemSettingGetCode : RunThisBase
    {
        public SystemSettingGetCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
        public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            var response = new SystemSettingResponse();
            response.SystemSettings = _eaWebsiteApp.SettingsGet();

            messageResponse.Response = response;
        }
    }
}
