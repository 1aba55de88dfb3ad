/*
 * None is 0, Active is 1 and Hidden is 2.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum SwitchPortStatusType
    {
        None = 0,
        Active = 1,
        Hidden = 2
    }

}
