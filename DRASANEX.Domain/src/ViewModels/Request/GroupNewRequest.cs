using System;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Request
{
    /// <summary>
    /// Data Being Sent Into Method/Class, normally this is EA methods with synchronous  Methods being called
    /// </summary>
    [Serializable]
    public class GroupNewRequest : BaseRequest
    {
        public GroupNewRequest()
        {
            this.Item = new DTOGroupItem();
        }

        public DTOGroupItem Item { get; set; }

    }
}
