/*
 * NotSet is 0, and the seven other members take the values 1 to 7 in order.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum HubMethodType
    {
        NotSet = 0,
        SwitchActivated = 1,
        KillSwitchActivated = 2,
        FirmwareUpgrade = 3,
        DeviceReadd = 4,
        DeviceRemoval = 5,
        DeviceInstallation = 6,
        DeviceDiscovery = 7
    }
}
