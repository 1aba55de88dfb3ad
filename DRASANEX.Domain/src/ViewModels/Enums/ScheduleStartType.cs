/*
 * SetStartTime is 0 and is the default; SunEvent is 1.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum ScheduleStartType
    {
        SetStartTime = 0,
        SunEvent = 1
    }
}
