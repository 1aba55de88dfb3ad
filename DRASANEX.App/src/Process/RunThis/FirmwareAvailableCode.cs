/*
 * Reports available firmware. Whatever FirmwareAvailable returns is set as the message's response
 * unchanged; the request is not read.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// FirmwareAvailableCode
    /// </summary>
    public class FirmwareAvailableCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public FirmwareAvailableCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            messageResponse.Response = _eaWebsiteApp.FirmwareAvailable();
        }
    }
}
