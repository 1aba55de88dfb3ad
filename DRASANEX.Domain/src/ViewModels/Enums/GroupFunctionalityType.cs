/*
 * NotSet is 0, and the three group behaviours take 1 to 3.
 */
namespace DRASANEX.Domain.ViewModels.Enums
{
    public enum GroupFunctionalityType
    {
        NotSet = 0,
        ActTogetherAsSingleGroup = 1,
        SeriesOfSequentialSteps = 2,
        SingleGroupUseDefaultValues = 3
    }
}
