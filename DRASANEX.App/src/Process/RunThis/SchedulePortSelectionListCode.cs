/*
 * Handles the port-selection list request: the application fills a new PortSelectionResponse from
 * the typed request, and the handler attaches it to the outgoing message.
 */
using DRASANEX.App.Website;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.App.Process.RunThis {
	public class SchedulePortSelectionListCode : RunThisBase {
		public SchedulePortSelectionListCode(EAWebsiteApplication eaWebsiteApp) : base(eaWebsiteApp) { }
		public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse) {
			// Any other request type makes this cast throw.
			var request = (PortSelectionRequest)messageRequest.Request;
			var response = new PortSelectionResponse();
			_eaWebsiteApp.SchedulePortSelectionList(request, response);
			messageResponse.Response = response;
		}
	}
}
