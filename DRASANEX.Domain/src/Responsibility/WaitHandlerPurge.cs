/*
 * Purge step in the wait chain. A valid action raises TriggerSwitch tagged "Purge" and then defers
 * the successor by its pause; an invalid action is skipped and the value goes straight on.
 */
using System;

using DRASANEX.Domain.Events;

namespace DRASANEX.Domain.Responsibility
{
    public class WaitHandlerPurge : WaitHandlerBase
    {
        public WaitHandlerPurge(HandleWaitAction action)
            : base(action)
        {
        }

        public override void ActivePort(bool value)
        {
            activateValue = value;

            if (Action.IsValid)
            {
                RaiseEvent(value, "Purge");
                activateTimer(value);
            }
            else
            { 
                activateSuccessor(value);
            }
        }
    }
}
