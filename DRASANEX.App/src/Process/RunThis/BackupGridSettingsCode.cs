/*
 * Asks the website application to back up the grid settings. The request is ignored and no
 * response is assigned, so the message's Response keeps whatever value it had before.
 */
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

using DRASANEX.App.Website;

namespace DRASANEX.App.Process.RunThis
{
    /// <summary>
    /// BackupGridSettingsCode
    /// </summary>
    public class BackupGridSettingsCode : RunThisBase
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public BackupGridSettingsCode(EAWebsiteApplication eaWebsiteApp)
            : base(eaWebsiteApp)
        {
        }

        public override void ExecuteThis(
            MessageRequest messageRequest,
            MessageResponse messageResponse)
        {
            _eaWebsiteApp.BackupGridSettings();
        }
    }
}
