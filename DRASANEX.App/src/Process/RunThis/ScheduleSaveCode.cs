/*
 * Saves a new schedule. The request is cast to ScheduleNewRequest, and the application records it
 * and fills a ScheduleNewResponse, which becomes the message's response.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis {
	public class ScheduleSaveCode : RunThisBase {
		public ScheduleSaveCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			var request = (ScheduleNewRequest)messageRequest.Request;
			var response = new ScheduleNewResponse();
			// The response is filled in place rather than returned.
			_eaWebsiteApp.ScheduleSave(request, response);
			messageResponse.Response = response;
		}
	}
}
