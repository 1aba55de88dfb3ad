/*
 * Lists scheduled tasks by handing the typed ScheduledTaskRequest and an empty
 * ScheduledTaskResponse to the application, which fills in the response before the handler returns
 * it on the message.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis {
	public class ScheduleTaskListCode : RunThisBase {
		public ScheduleTaskListCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			var request = (ScheduledTaskRequest)messageRequest.Request;
			var response = new ScheduledTaskResponse();
			_eaWebsiteApp.ScheduleTaskList(request, response);
			messageResponse.Response = response;
		}
	}
}
