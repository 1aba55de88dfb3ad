namespace DRASANEX.CrossCutter.Validation
{
    using DRASANEX.CrossCutter.Rules;

    /// <summary>
    /// A check of a value; Validate() fills RulesBroken with what is wrong.
    /// </summary>
    public abstract class ValidationBase
    {
        /// <summary>
        /// Creates the check with no broken rules.
        /// </summary>
        protected ValidationBase()
        {
            RulesBroken = new ListOfBrokenRules();
        }

        /// <summary>
        /// The rules broken, filled by <see cref="Validate"/>.
        /// </summary>
        public ListOfBrokenRules RulesBroken { get; private set; }

        /// <summary>
        /// Checks the value and adds each broken rule to <see cref="RulesBroken"/>.
        /// </summary>
        public abstract void Validate();
    }
}
