/*
 * NotSet is 0, then Error 1, Starting 2 and Completed 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum DeviceStepOperationStatusType
    {
        NotSet = 0,
        Error = 1,
        Starting = 2,
        Completed = 3
    }
}
