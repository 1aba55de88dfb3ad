/*
 * EA_TimeAdj_Nil is -1, so the zero default is EA_TimeAdj_Add.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum TimeAdjustmentType
    {
        EA_TimeAdj_Nil = -1,
        EA_TimeAdj_Add = 0,
        EA_TimeAdj_Subtract = 1,
    }
}
