/*
 * Carries a serializable request that names the application type and the method to call, with an
 * optional BaseRequest payload.
 */
using System;

using DRASANEX.Domain.ViewModels.Request;

namespace DRASANEX.Domain.Message
{
    [Serializable]
    public class MessageRequest
    {
        /// <summary>
        /// The parameterless constructor leaves both selectors at NotSet and Request null, so a
        /// caller assigns them before use.
        /// </summary>
        public MessageRequest()
        {
            SendImmediateResponse = false;
            ApplicationType = EAAppType.NotSet;
            MethodToCall = EAAppMethodType.NotSet;
        }

        /// <summary>
        /// SendImmediateResponse defaults to false here as well, and Request stays null under both
        /// constructors.
        /// </summary>
        public MessageRequest(EAAppType appType, EAAppMethodType methodToCall, bool sendImmediateResponse = false)
        {
            ApplicationType = appType;
            MethodToCall = methodToCall;
            SendImmediateResponse = sendImmediateResponse;
        }

        public EAAppType ApplicationType { get; set; }
        public EAAppMethodType MethodToCall { get; set; }

        public BaseRequest Request { get; set; }

        public bool SendImmediateResponse { get; set; }
    }
}
