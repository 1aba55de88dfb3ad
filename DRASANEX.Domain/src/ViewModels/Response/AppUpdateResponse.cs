/*
 * Update status reply; HasNewUpdate starts false, and the other flags and texts stay at their
 * defaults until they are set.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// This is used with the ControllerAjax, GetAppUpdateResult JSON result
    /// </summary>
    [System.Serializable]
    public class AppUpdateResponse : BaseResponse
    {
        public AppUpdateResponse()
        {
            this.HasNewUpdate = false;
        }

        public string CurrentProductVersionNumber { get; set; }

        public string LastCheckedOn { get; set; }

        public string LastUpdateAppliedOn { get; set; }

        public bool HasNewUpdate { get; set; }

        public string NewUpdateDetails { get; set; }

        /// <summary>
        /// This is used in the client to indicate whether there is a ZIP update file waiting on disk to apply
        /// </summary>
        public bool HasNewUpdateOnDisk { get; set; }

        /// <summary>
        /// This is used in the client to indicate whether an update is currently on disk or not
        /// </summary>
        public bool UpdateZipExistsOnSystem { get; set; }
    }
}
