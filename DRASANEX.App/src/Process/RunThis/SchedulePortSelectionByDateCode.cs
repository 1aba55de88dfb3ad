/*
 * Handles date-based port scheduling by passing the typed request and an empty
 * PortSelectionByDateResponse to the application, which fills it in.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis {
	public class SchedulePortSelectionByDateCode : RunThisBase {
		public SchedulePortSelectionByDateCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			var request = (PortSelectionByDateRequest)messageRequest.Request;
			var response = new PortSelectionByDateResponse();
			_eaWebsiteApp.SchedulePortSelectionByDate(request, response);
			// This runs only after the application call returns, so an exception leaves the
			// message's earlier response unchanged.
			messageResponse.Response = response;
		}
	}
}
