namespace DRASANEX.Domain.ViewModels.Enums
{
    /// <summary>
    /// When a port raises its alarm (AlarmTrigger of an applied port)
    /// </summary>
    public enum AlarmTrigger
    {
        OneUnsuccessfulAttempt = 1
    }
}
