/*
 * NoRestriction is 1, so IrrigationOnly and LightingOnly follow as 2 and 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum GroupRestrictionType
    {
        NotSet = 0,
        NoRestriction = 1,
        IrrigationOnly,
        LightingOnly,
    }
}
