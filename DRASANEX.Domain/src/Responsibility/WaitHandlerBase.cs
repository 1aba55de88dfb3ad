/*
 * Base of a chain of handlers that switch devices one after another. Each handler holds one
 * HandleWaitAction and an optional successor set by SetSuccessor. A subclass's ActivePort records
 * the value, raises TriggerSwitch with its action and on/off state, then calls activateTimer. When
 * turning off, or when no pause is set, activateTimer passes the value straight to the successor;
 * otherwise it starts pauseTimer, so the successor is called from the timer's Elapsed event after
 * PauseForSeconds.
 */
using System;
using System.Timers;

using DRASANEX.Domain.Events;

namespace DRASANEX.Domain.Responsibility
{
    public abstract class WaitHandlerBase
    {
        protected HandleWaitAction Action { get; set; }
        protected WaitHandlerBase successor;
        protected Timer pauseTimer;

        public event EventHandler<TriggerSwitchArgs> TriggerSwitch;

        /// <summary>
        /// Set by each ActivePort and read when the timer fires, so a second ActivePort call before
        /// the pause ends changes what the successor receives.
        /// </summary>
        protected bool activateValue;

        public WaitHandlerBase(HandleWaitAction action)
        {
            Action = action;

            // The timer starts disabled and runs only when activateTimer starts it for an on
            // signal with a positive pause.
            this.pauseTimer = new System.Timers.Timer();
            pauseTimer.Enabled = false;

            pauseTimer.Elapsed += new ElapsedEventHandler(onPauseTimerEvent);
        }

        public void SetSuccessor(WaitHandlerBase successor)
        {
            this.successor = successor;
        }

        public abstract void ActivePort(bool value);

        /// <summary>
        /// Copies the delegate to a local first, so a subscriber removed on another thread between
        /// the null check and the call cannot cause a null invocation.
        /// </summary>
        protected void RaiseEvent(bool turnOn, string callersName)
        {
            EventHandler<TriggerSwitchArgs> raiseEvent = TriggerSwitch;

            if (raiseEvent != null)
            {
                TriggerSwitchArgs switchArg = new TriggerSwitchArgs();

                switchArg.SwitchToActive = Action;
                switchArg.TurnOn = turnOn;
                switchArg.CallerName = callersName;

                raiseEvent(this, switchArg);
            }
        }

        /// <summary>
        /// Example: PauseForSeconds of 3 with turnOn true gives 3000. Turning off, or a pause of
        /// zero or less, gives 0, which means no wait.
        /// </summary>
        protected int GetMilliseconsToPause(bool turnOn)
        {
            if (!turnOn)
                return 0;
            if (Action.PauseForSeconds <= 0)
                return 0;

            return Convert.ToInt32(Action.PauseForSeconds * 1000);
        }

        /// <summary>
        /// The last handler in the chain has no successor, so the value stops there.
        /// </summary>
        protected void activateSuccessor(bool value)
        {
            if (successor != null)
                successor.ActivePort(value);
        }

        private void onPauseTimerEvent(object source, ElapsedEventArgs e)
        {
            // AutoReset is left at its default of true, so disabling here keeps the timer from
            // firing again after this one pause.
            this.pauseTimer.Enabled = false;
            activateSuccessor(activateValue);
            Console.WriteLine("The Elapsed event was raised at {0}", e.SignalTime);
        }

        /// <summary>
        /// Turning off never waits, so an off signal runs down the whole chain at once. Each on
        /// signal waits for its own handler's pause before the next handler runs.
        /// </summary>
        protected void activateTimer(bool value)
        {
            if (!value)
                activateSuccessor(value);
            else
            {
                int interval = GetMilliseconsToPause(value);

                if (interval <= 0)
                    activateSuccessor(value);
                else
                {
                    // The check above ensures the interval is positive, which Timer requires.
                    pauseTimer.Interval = interval;
                    pauseTimer.Start(); //enabled set here
                }
            }
        }
    }
}
