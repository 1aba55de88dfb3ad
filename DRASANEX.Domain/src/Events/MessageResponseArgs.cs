/*
 * Event arguments carrying one MessageResponse, fixed at construction because its setter is
 * private.
 */
using DRASANEX.Domain.Message;
using System;

namespace DRASANEX.Domain.Events
{
    public class MessageResponseArgs : EventArgs
    {
        public MessageResponseArgs(MessageResponse serverResponse)
        {
            ServerResponse = serverResponse;
        }

        public MessageResponse ServerResponse { get; private set; }
    }
}
