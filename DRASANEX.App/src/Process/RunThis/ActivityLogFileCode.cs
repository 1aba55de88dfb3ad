/*
 * Serves an activity log request: the ActivityLogRequest is handed with an empty
 * ActivityLogResponse to ActivityLogFile, which fills it before it is placed on the message.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// ActivityLogFileCode
    /// </summary>
    public class ActivityLogFileCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityLogFileCode(EAWebsiteApplication eaWebsiteApp)
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (ActivityLogRequest)messageRequest.Request;
            var response = new ActivityLogResponse();

            _eaWebsiteApp.ActivityLogFile(request, response);

            // Set only after ActivityLogFile returns, so if that call throws, the message gets no
            // response from here.
            messageResponse.Response = response;
        }
    }
}
