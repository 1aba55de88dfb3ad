using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronus  Methods being called
    /// </summary>
    [Serializable]
    public class CheckDemoModeRequest : BaseRequest
    {

        public CheckDemoModeRequest()
        {
		
        }

        public bool CheckDemoMode { get; set; }

        public bool ChangeToDemoMode { get; set; }
    }
}
