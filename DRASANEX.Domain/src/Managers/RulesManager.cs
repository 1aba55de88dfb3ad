/*
 * Checks one port of an EasySwitch record, chosen as A or B at construction, and every check
 * follows that choice. CheckIfPortUseSet records failures in RulesBroken instead of returning a
 * result. The Is… methods answer directly and return true when the selected port is neither A nor
 * B.
 */
using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Rules;
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.Managers
{
    public class RulesManager
    {
        public RulesManager(PortSelectionList portToValidate)
        {
            RulesBroken = new ListOfBrokenRules();
            PortToValidation = portToValidate;
        }

        public PortSelectionList PortToValidation { get; private set; }
        public ListOfBrokenRules RulesBroken { get; private set; }

        /// <summary>
        /// This overload reads the flat PortA_UseValue and PortB_UseValue fields of the older table
        /// type. A blank value adds one broken rule for the selected port.
        /// </summary>
        public void CheckIfPortUseSet(DBTableEasySwitchOld easySwitch)
        {
            if (PortToValidation == PortSelectionList.A && string.IsNullOrWhiteSpace(easySwitch.PortA_UseValue))
            {
                RulesBroken.Add("PortA Use", "Missing value not set");
            }
            if (PortToValidation == PortSelectionList.B && string.IsNullOrWhiteSpace(easySwitch.PortB_UseValue))
            {
                RulesBroken.Add("PortB Use", "Missing value not set");
            }
        }
        public bool IsPortUseSetAsUnused(DBTableEasySwitch easySwitch)
        {
            if (PortToValidation == PortSelectionList.A)
                return IsPortUseSetAsUnused(easySwitch.PortA);
            if (PortToValidation == PortSelectionList.B)
                return IsPortUseSetAsUnused(easySwitch.PortB);
            return true;
        }
        public bool IsPortUseSetAsUnused(DBTableEasyPort easySwitchPort)
        {
            if (string.IsNullOrWhiteSpace(easySwitchPort.UseValue))
                return true;
            // Both a blank value and "0" count as unused.
            return easySwitchPort.UseValue == "0";
        }
        public bool IsPortDurationZero(DBTableEasySwitch easySwitch)
        {
            if (PortToValidation == PortSelectionList.A)
                return IsPortDurationZero(easySwitch.PortA);
            if (PortToValidation == PortSelectionList.B)
                return IsPortDurationZero(easySwitch.PortB);
            return true;
        }
        public bool IsPortDurationZero(DBTableEasyPort easySwitchPort)
        {
            if (string.IsNullOrWhiteSpace(easySwitchPort.Duration))
                return true;
            // A blank duration counts as zero. Otherwise the text is converted by
            // DateTimeHelper.ConvertToTimeSpan, and zero or negative total seconds count as zero.
            return DateTimeHelper.ConvertToTimeSpan(easySwitchPort.Duration).TotalSeconds <= 0;
        }
    }
}
