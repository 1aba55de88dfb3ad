/*
 * Diverter step in the wait chain. When its action is valid, it raises TriggerSwitch tagged
 * "Diverter" and lets the base delay the successor; when the action is invalid, it skips itself
 * and passes the value straight on.
 */
using System;

using DRASANEX.Domain.Events;

namespace DRASANEX.Domain.Responsibility
{
    public class WaitHandlerDiverter : WaitHandlerBase
    {
        public WaitHandlerDiverter(HandleWaitAction action)
            : base(action)
        {
        }

        public override void ActivePort(bool value)
        {
            activateValue = value;

            if (Action.IsValid)
            {
                RaiseEvent(value, "Diverter");
                activateTimer(value);
            }
            else
            { 
                activateSuccessor(value);
            }
        }
    }
}
