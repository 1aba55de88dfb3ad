/*
 * Contract for activity logs; GetActivtyLog fills the response it is given, and purging takes a
 * cutoff date.
 */
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using System;

namespace DRASANEX.Domain
{
    public interface ILogFileRepository
    {
        void GetActivtyLog(ActivityLogRequest request, ActivityLogResponse response);
        void PurgingOldLogFiles(DateTime limitDate);
    }
}
