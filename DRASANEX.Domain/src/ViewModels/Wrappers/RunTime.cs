/*
 * Wraps a duration in seconds. Once Calculate is called, it also holds the UTC start and end times
 * that duration spans, both as DateTime and as ticks, along with the switch identity and new
 * schedule it belongs to. Changing the duration does not update these times, so Calculate must run
 * again.
 */
using System;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Wrappers
{
    public class RunTime
    {
        public RunTime(int duration)
        {
            this.Duration = duration;
            this.Identification = new SwitchIdentification();
            this.ScheduleNew = new ViewModels.Web.DTO.DTOScheduleNew();
        }

        public RunTime():this(0)
        {
        }

        public int Duration { get; private set; }

        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        public long StartTimeInTicks { get; private set; }

        public long EndTimeInTicks { get; private set; }

        public void ChangeDuration(int value)
        {
            this.Duration = value;
        }

        public void ChangeDuration(double value)
        {
            // The cast truncates toward zero, so 90.9 seconds becomes 90.
            this.Duration = (int)value;
        }

        private void calTimeValues()
        {
            this.StartTimeInTicks = this.StartTime.Ticks;
            // Reads StartTime, so StartTime must be set first. A start of 10:00:00 with Duration
            // 90 ends at 10:01:30.
            this.EndTime = this.StartTime.AddSeconds(this.Duration);
            this.EndTimeInTicks = this.EndTime.Ticks;
        }

        public void Calculate()
        {
            this.StartTime = DateTime.UtcNow;
            this.calTimeValues();
        }

        public void Calculate(DateTime startingTime)
        {
            this.StartTime = startingTime.ToUniversalTime();
            this.calTimeValues();

            // ScheduleNew keeps the caller's value as given, not the UTC conversion.
            this.ScheduleNew.StartOn = startingTime;
        }

        public SwitchIdentification Identification { get; private set; }

        public DTOScheduleNew ScheduleNew { get; set; }

        public string TaskScheduleName { get; set; }

        /// <summary>
        /// Converts the specified duration of time (in seconds) to a TimeSpan object that 
        /// functions as a measurement of elapsed time.
        /// </summary>
        /// <returns>Timespan</returns>
        public TimeSpan GetTimeSpan()
        {
            return TimeSpan.FromSeconds(this.Duration);
        }
    }
}
