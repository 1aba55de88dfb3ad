/*
 * Six choices numbered 0 to 5, from IPSearch through SysMain.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum ActionSelectionList
    {
        IPSearch = 0,
        List = 1,
        Device = 2,
        SetEC = 3,
        Test = 4,
        SysMain = 5,
    }
}
