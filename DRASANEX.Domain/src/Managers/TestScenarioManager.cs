/*
 * Builds EasySwitch parameter objects directly for test scenarios, without parsing any command
 * line. The turn-on mock fills every control field and marks each one as changed. Zero seconds
 * produces brightness 0 with Turn "factory"; any other value produces brightness 100 with Turn
 * "on".
 */
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.Managers
{
    public class TestScenarioManager
    {
        public TestScenarioManager()
        {
        }

        /// <summary>
        /// Cycling is disabled, and both cycle times are given as zero in the "dd hh:mm:ss" text
        /// form. The duration passed in is also used as the duration in seconds.
        /// </summary>
        public EasySwitchControl Mock_EasySwitch_DeviceTurnOn(string switchId, PortSelectionList portToTest, int timeOnInSeconds)
        {
            return new EasySwitchControl()
            {
                ID = switchId,
                Port = portToTest,
                IDChanged = true,
                Duration = timeOnInSeconds,
                DurationChanged = true,
                Brightness = timeOnInSeconds == 0 ? 0 : 100,
                BrightnessChanged = true,
                Turn = timeOnInSeconds == 0 ? "factory" : "on",
                TurnChanged = true,
                Cycle = "false", 
                CycleChanged = true,
                CycleOn = "00 00:00:00", 
                CycleOnChanged = true,
                CycleOff = "00 00:00:00",
                CycleOffChanged = true
            };
        }
        /// <summary>
        /// Only ID and Port are set here. Every Changed flag keeps the default of its type, unlike
        /// in the control mock.
        /// </summary>
        public EasySwitchUpdate Mock_EasySwitch_Update(string switchId, PortSelectionList portToTest, int maxTimeInSeconds)
        {
            return new EasySwitchUpdate()
            {
                ID = switchId,
                Port = portToTest,
            };
        }
    }
}
