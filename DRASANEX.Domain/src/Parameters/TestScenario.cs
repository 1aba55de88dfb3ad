/*
 * Holds two test options, CycleSwitches and ResetSwitches, each paired with a Changed flag marking
 * whether it was supplied. Both are plain bools that start false.
 */
using System.ComponentModel;

namespace DRASANEX.Domain.Parameters
{
    public class TestScenario : BaseParameter
    {
        [Description("If ‘True’ cycle down each easy switch devine turning it on for 5sec, ‘False’ will do nothing")]
        [DefaultValue(false)]
        public bool CycleSwitches { get; set; }
        public bool CycleSwitchesChanged { get; set; }

        [DefaultValue(false)]
        public bool ResetSwitches { get; set; }
        public bool ResetSwitchesChanged { get; set; }
    }
}
