/*
 * All is 0 and is the default; Group is 1.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum FindBySelectionList
    {
        All = 0,
        Group = 1,
    }
}
