using System;

namespace Drasanex.Data {
    /// <summary>
    /// Reads the log back, for the log viewer.
    /// </summary>
    public interface ILogInquiry {
        /// <summary>
        /// Returns a page of the messages of the chosen levels, newest first.
        /// </summary>
        SimpleTable List(IRunningContext runningContext, LogFiltercondition filtercondition, PagingInfo pagingInfo);

        /// <summary>
        /// Returns the message with the id.
        /// </summary>
        SimpleTableRow Get(IRunningContext runningContext, Guid id);

        /// <summary>
        /// Finds the message with the running number.
        /// </summary>
        bool TryGet(IRunningContext runningContext, long runningNumber, out SimpleTableRow row);
    }
}
