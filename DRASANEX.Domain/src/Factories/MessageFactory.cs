/*
 * Wraps a caller's response in a MessageResponse addressed to the EasySwitch hub's kill-switch
 * method; the class holds no state, so one instance can build any number of these messages.
 */
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.Enums;
using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.Domain.Factories
{
    /// <summary>
    /// Description of EasySwitchMessageFactory.
    /// </summary>
    public class MessageFactory
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public MessageFactory()
        {
            
        }
        #endregion
        #region External Methods
        /// <summary>
        /// A message about an EasySwitch that has power killed.
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public MessageResponse KillSwitch(BaseResponse response)
        {
            // Each call builds a new object. The response is assigned without a null check, so a
            // null argument gives a message whose Response is null; only the hub class and method
            // are fixed.
            return new MessageResponse()
            {
                Response = response, 
                ClassToCall = HubClassType.EasySwitchHub, 
                MethodToCall = HubMethodType.KillSwitchActivated
            };
        }
        #endregion
    }
}
