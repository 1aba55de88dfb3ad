/*
 * Refreshes a switch's data points for one request: the typed request is taken from the message,
 * the shared website application supplies fresh switch data, and a new response pairs that data
 * with the caller's row id before replacing the message's response.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// This is runthis for the refresh switch data function
    /// </summary>
    public class RefreshSwitchDataCode : RunThisBase
    {
        /// <summary>
        /// Constructor for RunThis refresh switch data
        /// </summary>
        /// <param name="eaWebsiteApp">The website application.</param>
        public RefreshSwitchDataCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp, null)
        {
        }


        /// <summary>
        /// The function that does the actual work of refreshing the switch data points.
        /// </summary>
        /// <param name="messageRequest">The message request.</param>
        /// <param name="messageResponse">The message response.</param>
        public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            // The cast throws InvalidCastException unless the message carries an
            // AjaxRefreshSwitchDataRequest, so this handler must only receive messages of that
            // type.
            AjaxRefreshSwitchDataRequest refreshRequest = (AjaxRefreshSwitchDataRequest)messageRequest.Request;

            AjaxRefreshSwitchDataResponse refreshResponse = new AjaxRefreshSwitchDataResponse();
            refreshResponse.RowId = refreshRequest.RowId; //hand off the unique row id to the client for ajax purposes
            // The whole typed request is passed on, so RefreshDataPoints decides from it which
            // switch and which data points to refresh.
            refreshResponse.SwitchData = _eaWebsiteApp.RefreshDataPoints(refreshRequest);

            messageResponse.Response = refreshResponse;
        }


    }
}
