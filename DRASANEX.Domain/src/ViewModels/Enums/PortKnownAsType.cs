/*
 * Switch is 0, then Purge, Diverter and Pump take 1 to 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum PortKnownAsType
    {
        Switch, Purge, Diverter, Pump
    }

}
