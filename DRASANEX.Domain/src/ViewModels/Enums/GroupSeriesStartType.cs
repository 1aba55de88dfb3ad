/*
 * NotSet is 0, then Immediately, Before and After take 1 to 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum GroupSeriesStartType
    {
        NotSet = 0,
        Immediately = 1,
        Before = 2,
        After = 3,
    }
}
