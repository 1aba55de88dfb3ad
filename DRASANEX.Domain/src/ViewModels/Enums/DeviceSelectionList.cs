/*
 * EasySwitch is 0 and is the default; GPO is 1.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum DeviceSelectionList
    {
        EasySwitch = 0,
        GPO = 1,
    }
}
