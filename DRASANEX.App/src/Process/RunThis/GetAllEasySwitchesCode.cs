/*
 * Returns all easy switches. A SwitchDataGetResponse is built, its SwitchList set from
 * GetAllEasySwitches, and it is then placed on the message; the request is ignored.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// GetAllEasySwitchesCode
    /// </summary>
    public class GetAllEasySwitchesCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public GetAllEasySwitchesCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var response = new SwitchDataGetResponse();
            // The returned list is stored as given, with no filtering or copying here.
            response.SwitchList = _eaWebsiteApp.GetAllEasySwitches();
            messageResponse.Response = response;
        }
    }
}
