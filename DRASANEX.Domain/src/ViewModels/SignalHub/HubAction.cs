/*
 * Carries the connection id of a browser client; HasConnectionId is false when the id is null,
 * empty or whitespace.
 */
namespace DRASANEX.Domain.ViewModels.SignalHub
{
    /// <summary>
    /// This class is used with the signalR Hub to communicate client state between individual browser clients
    /// </summary>
    [System.Serializable]
    public class HubAction
    {
        public HubAction()
        {

        }

        public string ConnectionId { get; set; }

        public bool HasConnectionId
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.ConnectionId);
            }
        }
    }
}
