namespace DRASANEX.Domain.ViewModels.Enums
{
    /// <summary>
    /// How ports delay their start (SurgeDelay of an applied port)
    /// </summary>
    public enum SurgeDelay
    {
        oneAtATime = 1
    }
}
