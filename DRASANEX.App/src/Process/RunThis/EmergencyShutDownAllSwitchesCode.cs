/*
 * Calls EmergencyShutDownAllSwitches. The request is ignored and no response is assigned, so the
 * caller gets back whatever Response the message already held.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// EmergencyShutDownAllSwitchesCode
    /// </summary>
    public class EmergencyShutDownAllSwitchesCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public EmergencyShutDownAllSwitchesCode(EAWebsiteApplication eaWebsiteApp)
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            _eaWebsiteApp.EmergencyShutDownAllSwitches();
        }
    }
}
