/*
 * Builds the sunrise and sunset view. It sets the display flags from the website application's
 * state, then fills two SunRiseSetResponse objects, one for the day the request selects and one
 * always for the next day.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;
using DRASANEX.CrossCutter.Noaa;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// CalcalateSunriseSet
    /// </summary>
    public class CalcalateSunriseSetCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public CalcalateSunriseSetCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var response = new SunRiseCalResponse();
            // Attached before any field is filled, so the message already holds the response if a
            // later calculation throws, with only the fields set so far.
            messageResponse.Response = response;
            // When demo mode is on, the title suffix is " (Demo)" and the class is "InDemoMode";
            // otherwise both are empty strings.
            response.InDemoModeTitle = _eaWebsiteApp.InDemoMode ? " (Demo)" : "";
            response.InDemoModeClass = _eaWebsiteApp.InDemoMode ? "InDemoMode" : "";

            response.MimicPanelActive = _eaWebsiteApp.DisplayMimicPanel ? "DisplayMimicPanel" : "";
            response.CreateRemoveActive = _eaWebsiteApp.DisplayCreateRemovePanel 
                ? "DisplayCreateRemovePanel" 
                : "";

            var sunRiseSetResponse = new SunRiseSetResponse();
            // The is test is false for a null request or one of another type, so those fall back
            // to the overload without a day flag, and no exception is raised.
            if (messageRequest.Request is SunRiseCalRequest)
            {
                var request = (SunRiseCalRequest)messageRequest.Request;
                _eaWebsiteApp.CalcalateSunriseSet(sunRiseSetResponse, request.GetNextDay);

                _log.Debug("SunRiseCalRequest.GetNextDay = {0}", request.GetNextDay);
            }
            else
            {
                _log.Debug("MessageRequest is no SunRiseCalRequest - standard response.");
                _eaWebsiteApp.CalcalateSunriseSet(sunRiseSetResponse);
            }
            response.SunCals = sunRiseSetResponse;

            var sunRiseSetResponseNext = new SunRiseSetResponse();
            // Always computed with true, whatever the request asked for. For example, with
            // GetNextDay set to true, SunCals and SunCalsNextDay both come from calls passing
            // true.
            _eaWebsiteApp.CalcalateSunriseSet(sunRiseSetResponseNext, true);
            response.SunCalsNextDay = sunRiseSetResponseNext;
        }
    }
}
