/*
 * Updates an existing schedule. It uses the same ScheduleNewRequest and ScheduleNewResponse types
 * as the save handler but calls the application's UpdateSchedule instead.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis {
	public class UpdateScheduleCode : RunThisBase {
		public UpdateScheduleCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			var request = (ScheduleNewRequest)messageRequest.Request;
			var response = new ScheduleNewResponse();
			_eaWebsiteApp.UpdateSchedule(request, response);
			messageResponse.Response = response;
		}
	}
}
