/*
 * EA_Activity_Nil is -1, so the zero default is EA_Activity_Off.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum SwitchState
    {
        EA_Activity_Nil = -1,
        EA_Activity_Off = 0,
        EA_Activity_On = 1,
    }
}
