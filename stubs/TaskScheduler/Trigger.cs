// Stands in for Windows' Task Scheduler (the Microsoft.Win32.TaskScheduler wrapper), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Microsoft.Win32.TaskScheduler
{
    public enum TaskTriggerType
    {
        Time,
        Daily,
        Weekly
    }

    /// <summary>
    /// Days of the week as flags, with the bits of the project's DaysToRecurrceOn (which the callers cast to it).
    /// </summary>
    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
        AllDays = 127
    }

    /// <summary>
    /// When a task runs: from its start boundary (local time unless given as UTC) until its end boundary (DateTime.MaxValue: no end).
    /// </summary>
    [DataContract]
    [KnownType(typeof(TimeTrigger))]
    [KnownType(typeof(DailyTrigger))]
    [KnownType(typeof(WeeklyTrigger))]
    public abstract class Trigger
    {
        protected Trigger(TaskTriggerType triggerType)
        {
            TriggerType = triggerType;
            Enabled = true;
            EndBoundary = DateTime.MaxValue;
            Repetition = new RepetitionPattern();
        }

        [DataMember] public TaskTriggerType TriggerType { get; private set; }

        [DataMember] public bool Enabled { get; set; }

        [DataMember] public DateTime StartBoundary { get; set; }

        [DataMember] public DateTime EndBoundary { get; set; }

        [DataMember] public RepetitionPattern Repetition { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} from {1:yyyy-MM-dd HH:mm:ss}", TriggerType, Local(StartBoundary));
        }

        /// <summary>
        /// The first time after <paramref name="after"/> (local) at which the trigger fires, ignoring its end boundary; DateTime.MinValue when never.
        /// </summary>
        internal abstract DateTime NextRunAfter(DateTime after);

        internal static DateTime Local(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time;
        }
    }

    [DataContract]
    public sealed class RepetitionPattern
    {
        [DataMember] public bool StopAtDurationEnd { get; set; }
    }

    /// <summary>
    /// Fires once, at its start boundary.
    /// </summary>
    [DataContract]
    public sealed class TimeTrigger : Trigger
    {
        public TimeTrigger(DateTime startBoundary) : base(TaskTriggerType.Time)
        {
            StartBoundary = startBoundary;
        }

        internal override DateTime NextRunAfter(DateTime after)
        {
            var start = Local(StartBoundary);
            return start > after ? start : DateTime.MinValue;
        }
    }

    /// <summary>
    /// Fires at the start boundary's time of day every <see cref="DaysInterval"/> days from the start boundary.
    /// </summary>
    [DataContract]
    public sealed class DailyTrigger : Trigger
    {
        public DailyTrigger(short daysInterval) : base(TaskTriggerType.Daily)
        {
            DaysInterval = daysInterval;
        }

        [DataMember] public short DaysInterval { get; set; }

        internal override DateTime NextRunAfter(DateTime after)
        {
            var start = Local(StartBoundary);
            if (start > after)
            {
                return start;
            }
            var time = start.AddDays((after.Date - start.Date).Days / DaysInterval * DaysInterval);
            return time > after ? time : time.AddDays(DaysInterval);
        }
    }

    /// <summary>
    /// Fires at the start boundary's time of day on the given days of every <see cref="WeeksInterval"/>th week (weeks from Sunday),
    /// counted from the week of the start boundary.
    /// </summary>
    [DataContract]
    public sealed class WeeklyTrigger : Trigger
    {
        public WeeklyTrigger(DaysOfTheWeek daysOfWeek, short weeksInterval) : base(TaskTriggerType.Weekly)
        {
            DaysOfWeek = daysOfWeek;
            WeeksInterval = weeksInterval;
        }

        [DataMember] public DaysOfTheWeek DaysOfWeek { get; set; }

        [DataMember] public short WeeksInterval { get; set; }

        internal override DateTime NextRunAfter(DateTime after)
        {
            var start = Local(StartBoundary);
            var firstWeek = start.Date.AddDays(-(int)start.DayOfWeek);
            var day = start > after ? start.Date : after.Date;
            for (var count = 0; count <= 7 * WeeksInterval; count++, day = day.AddDays(1))
            {
                var time = day + start.TimeOfDay;
                if (time > after && time >= start
                    && (day - firstWeek).Days / 7 % WeeksInterval == 0
                    && (DaysOfWeek & (DaysOfTheWeek)(1 << (int)day.DayOfWeek)) != 0)
                {
                    return time;
                }
            }
            return DateTime.MinValue;
        }
    }

    /// <summary>
    /// The triggers of a task definition, in the order they were added.
    /// </summary>
    [DataContract]
    public sealed class TriggerCollection : IEnumerable<Trigger>
    {
        [DataMember] private List<Trigger> _triggers = new List<Trigger>();

        public int Count
        {
            get { return _triggers.Count; }
        }

        public Trigger this[int index]
        {
            get { return _triggers[index]; }
        }

        public void Add(Trigger trigger)
        {
            _triggers.Add(trigger);
        }

        public IEnumerator<Trigger> GetEnumerator()
        {
            return _triggers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return string.Join("; ", _triggers.Select(t => t.ToString()));
        }
    }
}
