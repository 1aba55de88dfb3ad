/*
 * Stores a snapshot of one schedule's settings for history, with its own Id and CreateTime, a
 * RunningId and a ScheduleTaskHistoryId. The remaining fields repeat DBTableScheduleTaskData name
 * for name and type for type. A field added there has no counterpart here until it is added too.
 */
using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableScheduleTaskDataHistory
    {
        public int Id { get; set; }
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// RunningId also appears on DBTableScheduleTaskHistory, so rows of both history types can
        /// carry the same value.
        /// </summary>
        public int RunningId { get; set; }
        public int ScheduleTaskHistoryId { get; set; }
        public string NeuronId { get; set; }
        public string PortId { get; set; }

        //One Time
        public DateTime StartOn { get; set; }
        //Daily
        public bool OneTime { get; set; }
        public bool Daily { get; set; }
        public short RecurEveryNumberDays { get; set; }
        //Weekly
        public bool Weekly { get; set; }
        public short RecurEveryNumberWeeks { get; set; }
        public short DaysToRecureOn { get; set; }



        //Start SunEvent
        public int StartCalculation { get; set; }
        public string StartSunEventDuration { get; set; }
        public int StartSunEventAction { get; set; }
        public int StartSunEvent { get; set; }


        //Override defaults
        public bool OverrideSwitchSettings { get; set; }

        //EndCalculation
        public int EndCalculation { get; set; }
        public string TurnOffAt { get; set; }
        public string SunEventDuration { get; set; }
        public int SunEventAction { get; set; }
        public int SunEvent { get; set; }


        public string Duration { get; set; }
        public string Brightness { get; set; }
        public int BrightnessType { get; set; }

        public bool Cycling { get; set; }
        public string CycleOn { get; set; }
        public string CycleOff { get; set; }

        //End Date
        public int EndDateSelected { get; set; }
        /// <summary>
        /// Which end rule applies is held in EndDateSelected as an int cast from ScheduleEndType,
        /// as in the live data.
        /// </summary>
        public int EndAfterNumberOccurences { get; set; }
        public DateTime EndOnThisDate { get; set; }

        public string PortUse { get; set; }
        public DateTime TurnOffAtDateTime { get; set; }
    }
}
