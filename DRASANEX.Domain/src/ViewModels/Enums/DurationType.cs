/*
 * NotSet is 0, then Duration, TurnOffAt and SunEvent take 1 to 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum DurationType
    {
        NotSet, Duration, TurnOffAt, SunEvent
    }
}
