/*
 * Starts at 1, so the default value 0 matches no member; Both is 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{

    public enum ControlStatusSelectionList
    {
        Active = 1,
        InActive = 2,
        Both = 3,
    }
}
