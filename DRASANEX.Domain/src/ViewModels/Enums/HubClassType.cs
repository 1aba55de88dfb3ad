/*
 * Two members: NotSet is 0 and EasySwitchHub is 1.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum HubClassType
    {
        NotSet = 0,
        EasySwitchHub = 1
    }
}
