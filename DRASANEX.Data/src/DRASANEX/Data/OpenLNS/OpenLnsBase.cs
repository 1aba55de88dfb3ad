/*
 * Base class that gives derived server classes a logger typed by their runtime type and event
 * helpers that write each message to that logger and also to an event log once one is set. It also
 * keeps a static busy flag.
 */
using DRASANEX.CrossCutter.Logging;
using Echelon.LNS.Interop;
using System.Diagnostics;

namespace DRASANEX.Data.OpenLNS
{
    public class OpenLnsBase
    {
        internal LogService log;
        public OpenLnsBase()
        {
            log = new LogService(this.GetType());
        }

        /// <summary>
        /// Static, so a single flag is shared by every instance; only code in the same assembly can
        /// set it, through LcaServerBusyStatus.
        /// </summary>
        public static bool LcaServerIsBusy { get; private set; }

        internal void LcaServerBusyStatus(bool value) => LcaServerIsBusy = value;

        EventLog eventLog;
        public void SetSystemLogging(EventLog systemLog)
        {
            this.eventLog = systemLog;
        }

        public void EventInfo(string message)
        {
            log.Info(message);
            if(eventLog != null)
            {
                eventLog.WriteEntry(message, EventLogEntryType.Information);
            }
        }

        /// <summary>
        /// Formats with string.Format first, so a format with more placeholders than arguments
        /// throws a FormatException before anything is logged.
        /// </summary>
        public void EventInfo(string format, params object[] args)
        {
            EventInfo(string.Format(format, args));
        }

        public void EventError(string message)
        {
            log.Error(message);
            if(eventLog != null)
            {
                eventLog.WriteEntry(message, EventLogEntryType.Error);
            }
        }

        public void EventError(string format, params object[] args)
        {
            EventError(string.Format(format, args));
        }
    }
}
