using System;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class SystemSettingRequest : BaseRequest
    {
        public SystemSettingRequest()
        {
            
        }

        public DBTableSystemSettings SystemSettings { get; set; }
    }
}
