namespace DRASANEX.Domain.Message
{
    /// <summary>
    /// Marks a request whose response is broadcast to every connected client
    /// </summary>
    public interface IBroadcastResponse
    {
    }
}
