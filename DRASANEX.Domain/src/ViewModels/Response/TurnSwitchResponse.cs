using System;

namespace DRASANEX.Domain.ViewModels.Response
{
    [Serializable]
    public class TurnSwitchResponse: BaseResponse
    {
        public TurnSwitchResponse()
        {
        }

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


        /// <summary>
        /// The Tme that the Switch Landed on the Subnode 
        /// </summary>
        public DateTime LastRunOn { get; set; }

        public DateTime LastTurnedOn { get; set; } 


        //duration display extra 

        public string LastRunOnDisplay { get; set; }
        public string LastTurnedOnDisplay { get; set; }
        public string ActualDuration { get; set; }


        public string GetSwitchId
        {
            get
            {
                if(String.IsNullOrWhiteSpace(this.SwitchPortId))
                    return String.Empty;

                return this.SwitchPortId.Split('_')[1];
            }
        }

        public int GetPortId
        {
            get
            {
                if(String.IsNullOrWhiteSpace(this.SwitchPortId))
                    return -1;

                return Convert.ToInt32(this.SwitchPortId.Split('_')[2]);
            }
        }

        public string LastOnRunForDisplay { get; set; }

        /// <summary>
        /// How Long to turn a Switch On - Represented by Seconds
        /// </summary>
        public double RunForInSeconds { get; set; }


        /// <summary>
        /// How Long to turn a Switch On - Represented by Time
        /// </summary>
        /// <returns></returns>
        public string RunForDisplay { get; set; }


        /// <summary>
        /// Copy Items that IOControl has found out that should be updated - do not copy External Class changes over
        /// </summary>
        /// <param name="copyTo"></param>
        public void UpdateRunTimeDataOnly(TurnSwitchResponse copyTo)
        {
            copyTo.LastRunOn = this.LastRunOn;
            copyTo.LastTurnedOn = this.LastTurnedOn;
            copyTo.LastRunOnDisplay = this.LastRunOnDisplay;
            copyTo.LastTurnedOnDisplay = this.LastTurnedOnDisplay;
            copyTo.ActualDuration = this.ActualDuration;
            copyTo.LastOnRunForDisplay = this.LastOnRunForDisplay;
            copyTo.RunForInSeconds = this.RunForInSeconds;
            copyTo.RunForDisplay = this.RunForDisplay;
            copyTo.CurrentDurationCal = this.CurrentDurationCal;

        }

        public string CurrentDurationCal { get; set; }

        public string SwitchStatus { get; set; }
    }
}
