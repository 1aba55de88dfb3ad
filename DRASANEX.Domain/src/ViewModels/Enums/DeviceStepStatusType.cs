/*
 * Values 0 to 10. Completed is 7, and Removing, Discovering and Discovered follow it as 8 to 10.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum DeviceStepStatusType
    {
        NotSet = 0,
        Error = 1,
        Starting = 2,
        NetworkRemove = 3,
        NetworkRecreated = 4,
        XifLoaded = 5,
        AddingDevices = 6,
        Completed = 7,

        Removing = 8,

        Discovering = 9,
        Discovered = 10
    }
}
