/*
 * Weekday bit flags from Sunday 1 to Saturday 64, with AllDays 127 setting all seven;
 * RecurrenceCalculator tests them with HasFlag.
 */
using System;

namespace DRASANEX.Domain.Engine
{
    [Flags]
    public enum DaysToRecurrceOn : short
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
}
