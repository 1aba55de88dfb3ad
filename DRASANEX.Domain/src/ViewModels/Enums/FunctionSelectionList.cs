/*
 * Add 0, Update 1, Control 2 and Delete 3; Add is the default.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum FunctionSelectionList
    {
        Add = 0,
        Update = 1,
        Control = 2,
        Delete = 3,
    }
}
