/*
 * Simple is 0 and is the default; All is 1.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum OutputDisplaySelectionList
    {
        Simple = 0,
        All = 1,
    }
}
