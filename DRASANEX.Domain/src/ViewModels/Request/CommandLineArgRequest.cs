using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronus  Methods being called
    /// </summary>
    [Serializable]
    public class CommandLineArgRequest : BaseRequest
    {

        public CommandLineArgRequest()
        {
            this.ArgumentsPassed = new string[] { };

        }

        /// <summary>
        /// Arguments that have been passed into this application
        /// </summary>
        public string[] ArgumentsPassed { get; set; }

    }
}
