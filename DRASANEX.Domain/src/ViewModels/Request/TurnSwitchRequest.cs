using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronus  Methods being called
    /// </summary>
    [Serializable]
    public class TurnSwitchRequest : BaseRequest
    {
        public TurnSwitchRequest(){}

        /// <summary>
        ///     Switch to be turned On/Off
        /// </summary>
        public string SwitchPortId { get; set; }

        /// <summary>
        ///     On Or Off
        /// </summary>
        public bool TurnSwitchOn { get; set; }

        /// <summary>
        ///     Row Item of Switch To be Updated  
        /// </summary>
        public int RowId { get; set; }

        public string GetSwitchId
        {
            get { return this.SwitchPortId.Split('_')[1]; }
        }

        public int GetPortId
        {
            get { return Convert.ToInt32(this.SwitchPortId.Split('_')[2]); }
        }     

        /// <summary>
        ///     Used to identify Interval .. dog identify that switch may need to run *AGAIN* after current duration has finished
        /// </summary>
        public string ButtonId { get; set; }

    }
}
