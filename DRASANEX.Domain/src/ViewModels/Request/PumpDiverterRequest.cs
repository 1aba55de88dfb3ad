using System;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronus  Methods being called
    /// </summary>
    [Serializable]
    public class PumpDiverterRequest
    {
        public PumpDiverterRequest()
        {
        }


        public ControlSelectionType ControlSelection { get; set; }


    }
}
