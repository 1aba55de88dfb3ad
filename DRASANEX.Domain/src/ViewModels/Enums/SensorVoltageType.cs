/*
 * EA_VDC_Nil is -1, and EA_VDC_Both, at 4, follows the four voltages numbered 0 to 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum SensorVoltageType
    {
        EA_VDC_03 = 0,
        EA_VDC_05 = 1,
        EA_VDC_12 = 2,
        EA_VDC_24 = 3,
        EA_VDC_Nil = -1,
        EA_VDC_Both = 4,
    }
}
