/*
 * Thirteen implicit values from DoNothing at 0 to TimeDelayAdjustment at 12, so inserting a member
 * shifts every later value.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum SwitchRequestActionType
    {
        DoNothing,
        UpdateDimming,
        GetCurrent,
        GetRemainingTime,
        ReturnAllOuts,
        UpdateEsDesc,
        UpdatePortDesc,
        UpdatePortZone,
        IsDeleted,
        RemoveSwitch,
        UpdateRunTime,
        UpdateDimmingType,
        TimeDelayAdjustment
    }
}
