/*
 * NotSet is 0, then Before is 1 and After is 2.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum SunEventDurationType
    {
        NotSet,
        Before,
        After
    }
}
