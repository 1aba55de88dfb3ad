/*
 * LON2, LON3 and LON4 take the implicit values 0, 1 and 2.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum LonInterfaceType
    {
        LON2, LON3, LON4
    }
}
