/*
 * NotSet is 0, then Sunrise, SolarNoon and Sunset take 1 to 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum SunEventType
    {
        NotSet,
        Sunrise,
        SolarNoon,
        Sunset
    }
}
