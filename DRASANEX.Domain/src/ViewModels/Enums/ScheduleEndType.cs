/*
 * Values 0 to 2; ValidateSchedule rejects any other value as an unknown end type.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum ScheduleEndType
    {
        NoEndDate = 0,
        EndAfterNumberOccurences = 1,
        EndOnThisDate = 2,

    }
}
