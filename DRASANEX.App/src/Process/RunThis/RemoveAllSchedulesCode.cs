/*
 * Clears every task in the scheduler by handing the work to the website application; the incoming
 * request is never read and no response object is set.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// This is runthis for removing all tasks in the scheduler
    /// </summary>
    public class RemoveAllSchedulesCode : RunThisBase
    {
        /// <summary>
        /// Constructor for RunThis remove all schedules
        /// </summary>
        /// <param name="eaWebsiteApp">The website application.</param>
        public RemoveAllSchedulesCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp, null)
        {
        }


        /// <summary>
        /// The function that does the actual work of removing all schedules.
        /// </summary>
        /// <param name="messageRequest">The message request.</param>
        /// <param name="messageResponse">The message response.</param>
        public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            // Nothing is written to messageResponse, so the caller sees whatever response the
            // message already held, and any failure surfaces only as an exception from this call.
            _eaWebsiteApp.RemoveAllSchedules();
        }


    }
}
