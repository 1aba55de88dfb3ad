/*
 * Two members: User is 0, the default, and TaskSchedule is 1.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum ControlProcessInitType
    {
        User, TaskSchedule
    }
}
