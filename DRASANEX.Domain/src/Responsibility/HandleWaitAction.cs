/*
 * Extends SwitchIdentification with a pause in seconds and an on flag, which are set to 0 and
 * false after the inherited reset call.
 */
namespace DRASANEX.Domain.Responsibility
{
    public class HandleWaitAction : SwitchIdentification 
    {
        public HandleWaitAction()
        {
            reset();
            PauseForSeconds = 0;
            SwitchTurnOn = false;
        }

        public double PauseForSeconds { get; set; }
        public bool SwitchTurnOn { get; set; }
        
    }
}
