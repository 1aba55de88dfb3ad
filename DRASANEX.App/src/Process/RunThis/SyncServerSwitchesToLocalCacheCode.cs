/*
 * Asks the application to sync the server's switches into the local cache, returning the plain
 * BaseResponse it fills. The incoming request is never read or cast.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis
{
    public class SyncServerSwitchesToLocalCacheCode : RunThisBase
    {
        public SyncServerSwitchesToLocalCacheCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp, null) { }
        public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            var response = new BaseResponse();
            _eaWebsiteApp.SyncServerSwitchesToLocalCache(response);
            messageResponse.Response = response;
        }
    }
}
