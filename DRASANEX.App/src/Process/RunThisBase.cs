/*
 * Base for process runners: it stores the website application, an optional console application and
 * a logger, and subclasses handle a request and fill its response in ExecuteThis.
 */
using DRASANEX.App.Website;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain.Message;

namespace DRASANEX.App.Process
{
    
    public abstract class RunThisBase : IRunProcess
    {
        internal EAWebsiteApplication _eaWebsiteApp;
        internal EAConsoleApplication _eaConsoleApp;
        internal LogService _log;
        public RunThisBase(EAWebsiteApplication eaWebsiteApp, EAConsoleApplication eaConsoleApp = null)
        {
            _eaWebsiteApp = eaWebsiteApp;
            _eaConsoleApp = eaConsoleApp;
            // GetType() gives the runtime subclass, so log entries name the concrete runner.
            _log = new LogService(GetType());
        }

        public abstract void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse);
    }
}
