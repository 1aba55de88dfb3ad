/*
 * Asks the website application to check the next switch-on time of every schedule and returns the
 * results in a ScheduleCheckOnsResponse.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// CheckSchedule Next On
    /// </summary>
    public class CheckScheduleNextOnCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckScheduleNextOnCode(EAWebsiteApplication eaWebsiteApp) 
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            var request = (ScheduleCheckOnsRequest)messageRequest.Request;
            var response = new ScheduleCheckOnsResponse();

            // Any exception from the check is caught, so the response is always attached. A failed
            // cast happens before this block and is not caught.
            try
            {
                _eaWebsiteApp.ScheduleCheckAllNextOns(request, response);
            }
            catch (System.Exception ex)
            {
                // Only the exception message is kept, not its type or stack trace.
                response.AddError(ex.Message);
            }

            messageResponse.Response = response;
        }
    }
}
