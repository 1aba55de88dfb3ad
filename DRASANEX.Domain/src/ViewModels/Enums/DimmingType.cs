/*
 * EA_Dim_Nil is -1, so the zero default is EA_Dim_A.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum DimmingType
    {
        EA_Dim_Nil = -1,
        EA_Dim_A = 0,
        EA_Dim_B = 1,
        EA_Dim_C = 2,
    }
}
