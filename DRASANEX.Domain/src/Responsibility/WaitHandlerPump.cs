/*
 * Pump step in the wait chain. With a valid action, it raises TriggerSwitch tagged "Pump" and
 * hands timing of the successor to the base; otherwise it passes the value directly down the
 * chain.
 */
using System;

using DRASANEX.Domain.Events;

namespace DRASANEX.Domain.Responsibility
{
    public class WaitHandlerPump : WaitHandlerBase
    {
        public WaitHandlerPump(HandleWaitAction action)
            : base(action)
        {
        }

        public override void ActivePort(bool value)
        {
            activateValue = value;

            if (Action.IsValid)
            {
                RaiseEvent(value, "Pump");
                activateTimer(value);
            }
            else
            { 
                activateSuccessor(value);
            }
        }
    }
}
