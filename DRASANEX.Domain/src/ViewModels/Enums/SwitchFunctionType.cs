/*
 * Flags in which EasySwitchUpdate is 0, so it cannot be tested as a bit; the other three members
 * are bits 1, 2 and 4.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Enums
{
    [Flags]
    public enum SwitchFunctionType
    {
        EasySwitchUpdate = 0,
        EasySwitchControl = 1,
        EasySwitchDelete = 2,
        EasySwitchAdd = 4,
    }
}
