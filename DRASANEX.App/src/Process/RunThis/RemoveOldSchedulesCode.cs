/*
 * Removes old scheduler tasks: the typed request is taken from the message, an empty response is
 * created here and filled in by the website application, and that response is then attached to the
 * message for the caller.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// This is runthis for removing old tasks in the scheduler
    /// </summary>
    public class RemoveOldSchedulesCode : RunThisBase
    {
        /// <summary>
        /// Constructor for RunThis remove old schedules
        /// </summary>
        /// <param name="eaWebsiteApp">The website application.</param>
        public RemoveOldSchedulesCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp, null)
        {
        }


        /// <summary>
        /// The function that does the actual work of removing old schedules.
        /// </summary>
        /// <param name="messageRequest">The message request.</param>
        /// <param name="messageResponse">The message response.</param>
        public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            // Throws InvalidCastException if the message holds any other request type.
            SchedulerRemoveOldTasksRequest removeOldTasksRequest = (SchedulerRemoveOldTasksRequest)messageRequest.Request;

            SchedulerRemoveOldTasksResponse removeOldTasksResponse = new SchedulerRemoveOldTasksResponse();
            // The response is created before this call and passed in, so RemoveOldSchedules
            // reports its outcome by writing into this object rather than returning one.
            _eaWebsiteApp.RemoveOldSchedules(removeOldTasksRequest, removeOldTasksResponse);

            messageResponse.Response = removeOldTasksResponse;
        }


    }
}
