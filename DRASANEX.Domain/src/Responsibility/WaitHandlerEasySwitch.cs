/*
 * Easy Switch step in the wait chain. A valid action raises TriggerSwitch tagged "EasySwitch" and
 * then waits out its pause before the successor runs; an invalid one forwards the value untouched.
 */
using System;

using DRASANEX.Domain.Events;

namespace DRASANEX.Domain.Responsibility
{
    public class WaitHandlerEasySwitch : WaitHandlerBase
    {
        public WaitHandlerEasySwitch(HandleWaitAction action)
            : base(action)
        {
        }

        public override void ActivePort(bool value)
        {
            activateValue = value;

            if (Action.IsValid)
            {
                RaiseEvent(value, "EasySwitch");
                activateTimer(value);
            }
            else
            { 
                activateSuccessor(value);
            }
        }
    }
}
