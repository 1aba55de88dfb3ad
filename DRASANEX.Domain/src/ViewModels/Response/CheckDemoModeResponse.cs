/*
 * Reply that reports whether the system is in demo mode.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    [System.Serializable]
    public class CheckDemoModeResponse : BaseResponse
    {
        public CheckDemoModeResponse()
        {

        }

        public bool InDemoMode { get; set; }
    }
}
