using System;
using DRASANEX.Domain.ViewModels.Enums;


namespace DRASANEX.Domain.ViewModels
{
    [Serializable]
    public class EasySwitchPort : EasySwitchPortData
    {
        public EasySwitchPort() 
        {
            this.Applied = new EasySwitchPortApplied();
            this.Reset();
        }

        public EasySwitchPort(PortSelectionList port):base(port)
        {
            this.Applied = new EasySwitchPortApplied();
            this.Reset();
        }

        public override void Reset()
        {
            base.Reset();

            this.IsDeleted = false;
            this.ES_Description = string.Empty;
            this.Description = string.Empty;
            this.Zone = 0;
            this.Use = PortUseType.Unused;
            this.GroupFunctionality = string.Empty;
            this.GroupRestriction = string.Empty;
            this.Pump = string.Empty;
            this.PumpID = string.Empty;
            this.Diverter = string.Empty;
            this.DiverterID = string.Empty;
            this.Purge = string.Empty;
            this.PurgeID = string.Empty;
            this.Function = SwitchFunctionType.EasySwitchControl;
            this.CurrentStatus = string.Empty;

            this.RequestAction =  SwitchRequestActionType.DoNothing;
            this.DurationSetting = DurationType.NotSet;
            this.DurationSetEndTime = DateTime.MinValue;
            this.SunEventDuration = 0;
            this.SunEventDurationAction = SunEventDurationType.NotSet;
            this.SunEventSetting = SunEventType.Sunrise;
            this.LastOnStatus = string.Empty;
        }

        /// <summary>
        /// To flag true if this port should be deleted from db
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Device Description (Text)
        /// </summary>
        public string ES_Description { get; set; }

        /// <summary>
        /// Description (Text)
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Switch Zone (Number)
        /// </summary>
        public int Zone { get; set; }

        /// <summary>
        /// 'Use' States
        /// </summary>
        public PortUseType Use { get; set; }

        /// <summary>
        /// Switch Functionality (Text)
        /// </summary>
        public string GroupFunctionality { get; set; }

        /// <summary>
        /// Group Restriction (Text)
        /// </summary>
        public string GroupRestriction { get; set; }

        /// <summary>
        /// Switch Pump (Text)
        /// </summary>
        public string Pump { get; set; }
        /// <summary>
        /// Switch Pump (Text)
        /// </summary>
        /// <remarks>Unique identifier as per devices</remarks>
        public string PumpID { get; set; }

        /// <summary>
        /// Switch Diverter (Text)
        /// </summary>
        public string Diverter { get; set; }
        /// <summary>
        /// Switch Diverter (Text)
        /// </summary>
        /// <remarks>Unique identifier as per devices</remarks>
        public string DiverterID { get; set; }

        /// <summary>
        /// Purge (Text)
        /// </summary>
        public string Purge { get; set; }
        /// <summary>
        /// Purge (Text)
        /// </summary>
        /// <remarks>Unique identifier as per devices</remarks>
        public string PurgeID { get; set; }

        /// <summary>
        /// Defaults to EasySwitchControl
        /// </summary>
        public SwitchFunctionType Function { get; set; }

        /// <summary>
        /// Current Status Of Port (set from frontend computed showing if one/both system types used)
        /// </summary>
        public string CurrentStatus{ get; set; }

        public SwitchIdentification PumpIdentification()
        {
            SwitchIdentification pump = new SwitchIdentification();
            pump.SetNeuronPortId(this.PumpID);
            return (pump.IsValid) ? pump : null;
        }

        public SwitchIdentification DiverterIdentification()
        {
            SwitchIdentification diverter = new SwitchIdentification();
            diverter.SetNeuronPortId(this.DiverterID);
            return (diverter.IsValid) ? diverter : null;
        }

        public SwitchIdentification PurgeIdentification()
        {
            SwitchIdentification purge = new SwitchIdentification();
            purge.SetNeuronPortId(this.PurgeID);
            return (purge.IsValid) ? purge : null;
        }

        /// <summary>
        /// Copy of the original port setting
        /// </summary>
        public EasySwitchPortApplied Applied { get; set; }

        /// <summary>
        /// Calculates does it have a pump
        /// </summary>
        public bool HasAPump
        {
            get
            {
                return (this.PumpIdentification() != null);
            }
        }

        /// <summary>
        /// Calculates does it have a Diverter
        /// </summary>
        public bool HasADiverter
        {
            get
            {
                return (this.DiverterIdentification() != null);
            }
        }

        /// <summary>
        /// Calculates does it have a Purge
        /// </summary>
        public bool HasAPurge
        {
            get
            {
                return (this.PurgeIdentification() != null);
            }
        }

        /// <summary>
        /// Calculates does it need to use Mutally Exculsive Runtimes
        /// </summary>
        public bool NeedsRuntimeCal
        {
            get
            {
                if(this.HasAPump)
                {
                    return true;
                }

                if(this.HasADiverter)
                {
                    return true;
                }

                return false;
            }
        }

        //LastOn
        public string LastOnStatus { get; set; }
    }
}
