/*
 * NotSet is 0, then Create through Delete take 1 to 4.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum CrudType
    {
        NotSet, Create, Read, Update, Delete
    }
}
