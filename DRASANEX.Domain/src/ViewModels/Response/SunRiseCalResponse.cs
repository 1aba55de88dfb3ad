using System;
using DRASANEX.CrossCutter.Noaa;


namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class SunRiseCalResponse: BaseResponse
    {
        public SunRiseCalResponse()
        {
            SunCals = new SunRiseSetResponse();
            SunCalsNextDay = new SunRiseSetResponse();
            InDemoModeTitle = "NOT Connected!!!";
            InDemoModeClass = "notconnected";
            MimicPanelActive = Boolean.FalseString;
            CreateRemoveActive = Boolean.FalseString;
        }


        public SunRiseSetResponse SunCals { get; set; }

        public SunRiseSetResponse SunCalsNextDay { get; set; }

        /// <summary>
        /// Random Colour and Text Class Names Send Back to Page so
        /// there isn't a on page load of the classes and messes up test automation
        /// </summary>
        public string InDemoModeTitle { get; set; }

        public string InDemoModeClass { get; set; }

        public string MimicPanelActive { get; set; }

        public string CreateRemoveActive { get; set; }

    }

}
