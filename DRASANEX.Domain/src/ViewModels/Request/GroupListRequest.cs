using System;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class GroupListRequest : BaseRequest
    {
        public GroupListRequest()
        {
		
        }

        public string GroupId { get; set; }

        public int RowId { get; set; }
    }
}
