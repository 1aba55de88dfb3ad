using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class ScheduleCheckOnsRequest : BaseRequest
    {
        public ScheduleCheckOnsRequest()
        { }

    }
}
