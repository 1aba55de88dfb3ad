/*
 * Flags in which Combined, 3, equals Single and Multiple together.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Enums
{
    [Flags]
    public enum ScheduleDisplayOccurence
    {
        Single = 1,
        Multiple = 2,
        Combined = 3
    }
}
