/*
 * Implicit values 0 to 2, with NotSet as the default zero member.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum BandTimeRestrictionType
    {
        NotSet,
        Irrigation,
        Lighting
    }
}
