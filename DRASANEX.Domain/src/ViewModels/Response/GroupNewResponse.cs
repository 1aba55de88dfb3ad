using System;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class GroupNewResponse : BaseResponse
    {
        public GroupNewResponse()
        {
        }

        public string GroupId { get; set; }

        public bool ActionCompleted { get; set; }


    }
}
