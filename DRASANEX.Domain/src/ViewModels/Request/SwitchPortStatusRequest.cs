using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronus  Methods being called
    /// </summary>
    [Serializable]
    public class SwitchPortStatusRequest : BaseRequest
    {
        public SwitchPortStatusRequest()
        {

        }


        public int RowId { get; set; }

        public string NeuronId { get; set; }

        public int PortId { get; set; }



    }
}
