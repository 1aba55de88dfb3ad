/*
 * Event arguments whose SwitchToActive, TurnOn and CallerName are all set by whoever raises the
 * event.
 */
using DRASANEX.Domain.Responsibility;
using System;

namespace DRASANEX.Domain.Events
{
    public class TriggerSwitchArgs : EventArgs
    {        
        public HandleWaitAction SwitchToActive { get; set; }

        public bool TurnOn { get; set; }
        
        public string CallerName { get; set; }
    }
}
