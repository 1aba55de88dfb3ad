/*
 * A single member, UpdateXif, at value 0.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum SystemMaintenanceActionList
    {
        UpdateXif = 0,
    }
}
