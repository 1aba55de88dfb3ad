/*
 * Declares one contract: run a process with a message request and response.
 */
using DRASANEX.Domain.Message;

namespace DRASANEX.App.Process {
    public interface IRunProcess {
        void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse);
    }
}
