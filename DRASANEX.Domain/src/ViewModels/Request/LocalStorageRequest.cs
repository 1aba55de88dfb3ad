using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronus  Methods being called
    /// </summary>
    [Serializable]
    public class LocalStorageRequest: BaseRequest
    {
        public LocalStorageRequest()
        {
            this.ReturnAllFiles = false;

        }


        /// <summary>
        /// Return All Files Or just the one for NeurnonID
        /// </summary>
        public bool ReturnAllFiles { get; set; }

        /// <summary>
        /// Use this value when ReturnAllFiles property above is set to false we will use this parameter to only get the one required to display boiler readings 
        /// </summary>
        public string NeurnonID { get; set; }

    }
}
