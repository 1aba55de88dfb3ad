/*
 * Works out the timing of a switching operation made of a switch, a purge, a diverter and a pump,
 * each held as a RunTime. Initalise reads the switch and purge run times from their ports' applied
 * settings and gives the diverter and pump the combined switch-plus-purge length. It also fills
 * each step's schedule as a one-off. SetStartDateTime then places every step from one start time.
 * Initalise must run before SetStartDateTime, and Reset clears the timings for reuse.
 */
using System;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Wrappers;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.App.Manager
{
    public class SwitchRuntime
    {
        #region Sequence
        /// <summary>
        /// Sequence number allocated to this data
        /// </summary>
        public int Sequence { get; set; }
        #endregion
        #region Runtimes

        public RunTime Switch { get; private set; }
        public RunTime Purge { get; private set; }
        public RunTime Diverter { get; private set; }
        public RunTime Pump { get; private set; }
        /// <summary>
        /// Covers the whole operation: it takes the switch port's identification, lasts switch plus
        /// purge, and starts at the given start time.
        /// </summary>
        public RunTime SwitchRuntimeResult { get; private set; }
        #endregion
        #region Data

        public EasySwitchPort PortDataDiverter { get; private set; }
        public EasySwitchPort PortDataPump { get; private set; }
        #endregion

        public SwitchRuntime()
        {
            Reset();
        }

        /// <summary>
        /// Replaces every RunTime with a fresh one but leaves the stored diverter and pump ports
        /// unchanged.
        /// </summary>
        public void Reset()
        {
            Switch = new RunTime();
            Purge = new RunTime();
            Diverter = new RunTime();
            Pump = new RunTime();
            SwitchRuntimeResult = new RunTime();
        }

        /// <summary>
        /// A null port is skipped, so that step keeps its reset timing. Switch and purge are set
        /// before the diverter and pump because their length is read from those two. For example, a
        /// switch run time of 30 and a purge of 10 give both 40.
        /// </summary>
        public void Initalise(EasySwitchPort easySwitch, EasySwitchPort purge, EasySwitchPort diverter, EasySwitchPort pump)
        {
            PortDataDiverter = diverter;
            PortDataPump = pump;
            if (easySwitch != null)
            {
                Switch.ChangeDuration(easySwitch.Applied.RunTime);
                Switch.Identification.SetNeuronPortId(easySwitch.NeuronID, easySwitch.Port);
                SwitchRuntimeResult.Identification.SetNeuronPortId(easySwitch.NeuronID, easySwitch.Port);

                updateScheduleNew(Switch, easySwitch);
                updateScheduleNew(SwitchRuntimeResult, easySwitch);
            }
            if (purge != null)
            {
                Purge.ChangeDuration(purge.Applied.RunTime); //RunTime during change
                Purge.Identification.SetNeuronPortId(purge.NeuronID, purge.Port);
                updateScheduleNew(Purge, purge);
            }
            int duration = durationSwitchPurge;
            if (diverter != null)
            {
                Diverter.Identification.SetNeuronPortId(diverter.NeuronID, diverter.Port);

                Diverter.ChangeDuration(duration);
                updateScheduleNew(Diverter, diverter);
            }
            if (pump != null)
            {
                Pump.Identification.SetNeuronPortId(pump.NeuronID, pump.Port);

                Pump.ChangeDuration(duration);
                updateScheduleNew(Pump, pump);
            }

            CalculateSwitchTotalDuration();
        }
        private int durationSwitchPurge { get { return Switch.Duration + Purge.Duration; } }

        public void CalculateSwitchTotalDuration()
        {            
            SwitchRuntimeResult.ChangeDuration(durationSwitchPurge);
        }

        public void SetStartDateTime(DateTime value)
        {
            Pump.Calculate(value);
            Diverter.Calculate(value);
            Purge.Calculate(value);
            // The switch starts when the purge ends, while the pump, diverter and purge all start
            // at the given time.
            Switch.Calculate(Purge.EndTime);

            SwitchRuntimeResult.Calculate(value);
        }


        #region private

        /// <summary>
        /// Reads the identification already set on rt, so it must be called after SetNeuronPortId;
        /// the schedule runs once and ends after one occurrence.
        /// </summary>
        private void updateScheduleNew(RunTime rt, EasySwitchPort port)
        {

            DTOScheduleNew schedule = rt.ScheduleNew;
            schedule.SetNeuronPortId(rt.Identification.NeuronId, rt.Identification.PortId.ToString());
            schedule.OneTime = true;
            schedule.EndDateSelected = (int)ScheduleEndType.EndAfterNumberOccurences;
            schedule.EndAfterNumberOccurences = 1;
            schedule.OverrideSwitchSettings = false;
            schedule.StartCalculation = (int)ScheduleStartType.SetStartTime;
        }
        #endregion
    }
}
