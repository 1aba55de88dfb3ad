/*
 * Checks ConsoleManager, which turns /Name=value arguments into a typed BaseParameter through
 * Process. The action picks the parameter type. Each given argument sets its value and its Changed
 * flag, while arguments left out keep their defaults. Help and unknown actions end the command
 * with exceptions instead of a parameter.
 */
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.Managers;
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using Xunit;

namespace DRASANEX.Domain.Tests
{
    public class ConsoleManagerTests
    {
        private static BaseParameter process(params string[] args)
        {
            return new ConsoleManager(args).Process();
        }

        [Fact]
        public void TurnsListAndSetECArgumentsIntoTheirParameters()
        {
            // /ID sets both ID and IDChanged. Show is not given and stays Simple.
            var list = Assert.IsType<List>(process("/Action=List", "/ID=05-00-A1-B2-C3-D4"));
            Assert.True(list.IDChanged);
            Assert.Equal("05-00-A1-B2-C3-D4", list.ID);
            Assert.Equal(OutputDisplaySelectionList.Simple, list.Show);

            var setEc = Assert.IsType<SetEC>(process("/Action=SetEC", "/GPS=-33.86,151.21"));
            Assert.True(setEc.GPSChanged);
            Assert.Equal("-33.86,151.21", setEc.GPS);
            // The maximum irrigation time is not given, so its flag stays false and it keeps "00
            // 01:00:00".
            Assert.False(setEc.Port_Max_IrrigationChanged);
            Assert.Equal("00 01:00:00", setEc.Port_Max_Irrigation);
        }

        [Fact]
        public void TurnsADeviceControlIntoAnEasySwitchControl()
        {
            // Action Device with Function Control yields an EasySwitchControl. Without /Duration
            // it holds 10, and its ProcessInit is User.
            var control = Assert.IsType<EasySwitchControl>(process("/Action=Device", "/Function=Control", "/ID=05-00-A1-B2-C3-D4", "/Port=B", "/Turn=off"));

            Assert.Equal("05-00-A1-B2-C3-D4", control.ID);
            Assert.Equal(PortSelectionList.B, control.Port);
            Assert.Equal("off", control.Turn);
            Assert.Equal(10, control.Duration);
            Assert.Equal(ControlProcessInitType.User, control.ProcessInit);
        }

        [Fact]
        public void AControlWithCycleOffStopsAPortThatCycles()
        {
            var control = (EasySwitchControl)process("/Action=Device", "/Function=Control", "/ID=05-00-A1-B2-C3-D4", "/Port=A", "/Turn=on", "/Cycle=off");
            // The port is cycling before the control is applied.
            var port = new EasySwitchPortApplied { Cycling = SwitchState.EA_Activity_On, CycleOnFor = 60, CycleOffFor = 120 };

            // MapPort applies the control's /Cycle=off, switching the port's cycling off.
            new EasySwitchFactory().MapPort(port, control);

            Assert.Equal(SwitchState.EA_Activity_Off, port.Cycling);
        }

        [Fact]
        public void ShowsHelpWithoutArgumentsAndEndsTheCommandOnHelp()
        {
            // HasArguments can be checked before Process. With no arguments it is false.
            Assert.False(new ConsoleManager(new string[0]).HasArguments);

            // /Help throws HelpMessageException rather than returning a parameter.
            Assert.Throws<HelpMessageException>(() => process("/Help"));
        }

        [Fact]
        public void BreaksARuleWhenTheActionIsUnknown()
        {
            // An unknown action throws EABrokenRuleException, whose rules text names /Action.
            var ex = Assert.Throws<EABrokenRuleException>(() => process("/Action=Nope", "/ID=05-00-A1-B2-C3-D4"));

            Assert.Contains("/Action", ex.RulesBroken.StringOfRules());
        }
    }
}
