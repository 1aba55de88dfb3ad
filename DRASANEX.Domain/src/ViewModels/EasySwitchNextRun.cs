using System;
using DRASANEX.CrossCutter.Helper;

namespace DRASANEX.Domain.ViewModels
{
    /// <summary>
    /// Enables a simple list of next runtime for all EasySwitchControl ports
    /// </summary>
    public class EasySwitchNextRun
    {
        public string neuronId { get; set; }
        public string portId { get; set; }
        public string triggerNeuronId { get; set; }
        public string triggerPortId { get; set; }
        public DateTime? nextStartTime { get; set; }
        public long duration { get; set; }

        /// <summary>
        /// Provides the formatted date and time for display purposes in front-end
        /// </summary>
        /// <returns></returns>
        public string FullDateTime()
        {
            if(this.nextStartTime == null)
            {
                return "";
            }

            return this.nextStartTime.Value.ToString("ddd dd-MMM-yy hh:mm:ss tt");
        }

        /// <summary>
        /// Provides the expected runtime in plain English for display purposes
        /// </summary>
        /// <returns></returns>
        public string RunTimeDisplay()
        {
            return DateTimeHelper.GetPlainEnglishTimePhrase(System.TimeSpan.FromSeconds(this.duration));
        }

        public string nextSchedule { get; set; }
    }
}
