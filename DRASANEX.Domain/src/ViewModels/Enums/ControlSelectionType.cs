/*
 * None is 0, and Pump, Diverter and Purge take 1 to 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum ControlSelectionType
    {
        None = 0,
        Pump = 1,
        Diverter = 2,
        Purge = 3,
    }

}
