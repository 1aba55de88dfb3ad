/*
 * EA_Voltage_Nil is -1, so the zero default is EA_Voltage_24.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum VoltageType
    {
        EA_Voltage_Nil = -1,
        EA_Voltage_24 = 0,
        EA_Voltage_12 = 1,
    }
}
