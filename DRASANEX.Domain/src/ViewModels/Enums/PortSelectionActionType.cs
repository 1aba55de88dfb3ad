/*
 * NoAction is 0, the save and delete kinds take 1 to 5, and Update is 6.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum PortSelectionActionType
    {
        NoAction = 0,
        SaveSingle = 1,
        SaveFuture = 2,
        DeleteSingle = 3,
        DeleteFuture = 4,
        DeletePortAll = 5,

        Update = 6
    }
}
