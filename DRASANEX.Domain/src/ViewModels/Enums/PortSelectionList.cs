/*
 * NotSet is -1, so the zero default is port A; Both is 2.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum PortSelectionList
    {
        NotSet = -1,
        A = 0,
        B = 1,
        Both = 2
    }
}
