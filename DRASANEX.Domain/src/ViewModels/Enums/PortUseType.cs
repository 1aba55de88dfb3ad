/*
 * Values 0 to 7 cover single port uses, with Group set apart at 100.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{

    public enum PortUseType
    {
        Unused = 0,
        Lighting = 1,
        Irrigation = 2,
        Diverter = 3,
        Pump = 4,
        EasyPower = 5,
        Purge = 6,

        TwelveVoltDcRelay = 7,


        Group = 100
    }
}
