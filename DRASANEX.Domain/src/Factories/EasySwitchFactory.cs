using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.Enums;
using System;
using DRASANEX.CrossCutter.Helper;

namespace DRASANEX.Domain.Factories
{
    /// <summary>
    /// Description of EasySwitchFactory.
    /// </summary>
    public class EasySwitchFactory
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public EasySwitchFactory()
        {
            
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method takes a parameter object from the web interface and then 
        /// applies it as required on a applied (currently activated on the esPower
        /// unit) level and then on the actual DB fields, where does not affect
        /// anything. 
        /// <remarks>Not all fields are mapped across. Only fields that can be updated via the Web.</remarks>
        /// </summary>
        /// <param name="port"></param>
        /// <param name="easySwitchControl"></param>
        public void MapPort(EasySwitchPortApplied port, EasySwitchControl easySwitchControl)
        {
            //Do dimming 
            if (easySwitchControl.BrightnessChanged )
            {
                port.Dimming = easySwitchControl.Brightness;
            }

            //Enable port to do its thing for x amount of time
            if(easySwitchControl.DurationChanged )
            {
                port.RunTime = easySwitchControl.Duration;
            }

            //Turn on or off
            port.Activate = SwitchState.EA_Activity_Off;
            if(easySwitchControl.Turn.Equals("on", StringComparison.CurrentCultureIgnoreCase))
            {
                port.Activate = SwitchState.EA_Activity_On;
            }
            //Cycle when ports are on
            //Keeping this verticle for ease of reading and understanding.
            if (easySwitchControl.Cycle.Equals("on", StringComparison.CurrentCultureIgnoreCase))
            {
                port.Cycling = SwitchState.EA_Activity_On;
                if(easySwitchControl.CycleOnChanged )
                {
                    port.CycleOnFor = new DataPointElapsedTime(easySwitchControl.CycleOn).TotalSecs();
                }
                if(easySwitchControl.CycleOffChanged )
                {
                    port.CycleOffFor = new DataPointElapsedTime(easySwitchControl.CycleOff).TotalSecs();
                }
            }
            else
            {
                port.Cycling = SwitchState.EA_Activity_Off;
                port.CycleOnFor = 0.0;
                port.CycleOffFor = 0.0;
            }
                       
            //Set Dimmer Type
            if(easySwitchControl.BrightnessTypeChanged )
            {
                DimmingType dtype = DimmingType.EA_Dim_Nil;
                if(easySwitchControl.BrightnessType == 0)
                {
                    dtype = DimmingType.EA_Dim_A;
                }
                else if(easySwitchControl.BrightnessType == 1)
                {
                    dtype = DimmingType.EA_Dim_B;
                }
                else if (easySwitchControl.BrightnessType == 2)
                {
                    dtype = DimmingType.EA_Dim_C;
                }
                port.DimmingPosition = dtype;
            }
            if(easySwitchControl.EndCalculationChanged )
            {
                port.DurationSetting = easySwitchControl.EndCalculation;
            }
            
            //Turn off at specific time
            if(easySwitchControl.TurnOffAtChanged )
            {
                var ts = DateTimeHelper.ConvertToTimeSpanHourMinuets(easySwitchControl.TurnOffAt);
                var dt = DateTime.Today;
                port.DurationSetEndTime = new DateTime(dt.Year, dt.Month, dt.Day, ts.Hours, ts.Minutes, ts.Seconds);
            }
            //Turn off after Sun Event
            if(easySwitchControl.SunEventDurationChanged )
            {
                port.SunEventDuration = DateTimeHelper.ConvertToTimeSpanHourMinuets(easySwitchControl.SunEventDuration).TotalSeconds;
            }
            if(easySwitchControl.SunEventActionChanged )
            {
                port.SunEventDurationAction = easySwitchControl.SunEventAction;
            }
            if(easySwitchControl.SunEventChanged )
            {
                port.SunEventSetting = easySwitchControl.SunEvent;
            }
            
            //Very special setting when applying to the eSpower unit
            if(easySwitchControl.Turn.Equals("factory", StringComparison.CurrentCultureIgnoreCase))
            {
                port.Voltage = VoltageType.EA_Voltage_12;   //Important!
                port.Dimming = 100;
                port.Activate = SwitchState.EA_Activity_Off;    //Important! 
                port.RunTime = 3600;
            }
        }
        /// <summary>
        /// This method takes a parameter object from the web interface and then 
        /// applies it as required on a port which has not been activated on 
        /// the esPower base unit. This does not write any information to the
        /// esPower unit directly. But rather updates localised DB fields.
        /// </summary>
        /// <remarks>Not all fields are mapped across. Only fields that can be updated via the Web.</remarks>
        /// <param name="port"></param>
        /// <param name="easySwitchUpdate"></param>
        public void MapPort(EasySwitchPort port, EasySwitchUpdate easySwitchUpdate)
        {
            if(easySwitchUpdate.ESDescriptionChanged )
            {
                port.ES_Description = easySwitchUpdate.ESDescription;
            }
            //Port name entered by the user.
            if (easySwitchUpdate.PortDescriptionChanged)
            {
                port.Description = easySwitchUpdate.PortDescription;
            }
            if (easySwitchUpdate.ZoneChanged)
            {
                port.Zone = easySwitchUpdate.Zone;
            }
            if(easySwitchUpdate.GroupChanged )
            {
                throw new NotImplementedException("Groups has not yet been implemented.");
            }
            if (easySwitchUpdate.UseChanged)
            {
                switch(easySwitchUpdate.Use)
                {
                    case PortUseType.Unused:
                        port.Voltage = VoltageType.EA_Voltage_Nil;
                        break;
                    case PortUseType.Lighting:
                        port.Voltage = VoltageType.EA_Voltage_12;
                        break;
                    case PortUseType.Irrigation:
                    case PortUseType.Diverter:
                    case PortUseType.Pump:
                    case PortUseType.EasyPower:
                        port.Voltage = VoltageType.EA_Voltage_24;
                        break;
                    default:
                        throw new EasySwitchException("Unknown volts supplied, but be one of these values: 12, 24.");
                }
                
            }
        }
        public string GetSunEventPlainEnglishPhrase(EasySwitchPortApplied port)
        {
            var textPhrase = DateTimeHelper.GetPlainEnglishTimePhrase(TimeSpan.FromSeconds(port.RunTime));
            //Sun event with possible time up add ons
            if (port.DurationSetting == DurationType.SunEvent)
            {
                return string.Format("Run for {0} {1} {2} - end at: {3} ({2} = {4})"
                                                          , textPhrase
                                                          , port.SunEventDurationAction.ToString()
                                                          , port.SunEventSetting.ToString()
                                                          , port.DurationActualEndDateTime
                                                          , port.SunEventActualDateTimeUsed);
            }
            //Turn off at a specific time
            if (port.DurationSetting == DurationType.TurnOffAt)
            {
                return string.Format("Run for {0} - end at: {1}", textPhrase, port.DurationActualEndDateTime);
            }
            //Normal operation - just turn on and off after a duration.
            return string.Format("Run for {0}", textPhrase);            
        }

        /// <summary>
        /// Return basic infomation about the state of the port
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public string GetSwitchGenericDescription(EasySwitchPort port)
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendFormat("Activation: {0}, Port: {1}, ", port.NeuronID, port.Port.ToString());
            if(!string.IsNullOrWhiteSpace(port.ES_Description))
            {
                sb.AppendFormat("{0}, ", port.ES_Description);
            }
            if(!string.IsNullOrWhiteSpace(port.Description))
            {
                sb.AppendFormat("{0}, ", port.Description);
            }
            sb.AppendFormat("{0}.", GetSunEventPlainEnglishPhrase(port.Applied));
            return sb.ToString();
        }
        #endregion
    }
}
