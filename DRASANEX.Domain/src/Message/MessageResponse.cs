/*
 * Carries a serializable response naming which hub class and method should handle it. The
 * constructor starts it with an empty BaseResponse rather than null, and both selectors at NotSet.
 */
using System;

using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.Domain.Message
{
    [Serializable]
    public class MessageResponse
    {
        public MessageResponse()
        {
            this.Response = new BaseResponse();
            this.ClassToCall = HubClassType.NotSet;
            this.MethodToCall = HubMethodType.NotSet;
        }

        public BaseResponse Response { get; set; }

        public HubClassType ClassToCall { get; set; }
        public HubMethodType MethodToCall { get; set; }
    }
}
