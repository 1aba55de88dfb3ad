/*
 * Values 0 to 6, from Waiting through Failed, with Online at 4 and Offline at 5.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum DeviceLoadStatusType
    {
        Waiting = 0,
        Starting = 1,
        LoadingAPB = 2,
        Commissioning = 3,
        Online = 4,
        Offline = 5,
        Failed = 6
    }
}
