namespace DRASANEX.CrossCutter.Rules
{
    using System;

    /// <summary>
    /// One rule that a value breaks: which rule, why, and how to put it right.
    /// </summary>
    [Serializable]
    public class BrokenRule
    {
        /// <summary>
        /// Creates a broken rule.
        /// </summary>
        public BrokenRule(string ruleBroken, string reason, string howToFix)
        {
            RuleBroken = ruleBroken;
            Reason = reason;
            HowToFix = howToFix;
        }

        /// <summary>
        /// The rule (or field) concerned, e.g. "Starting Time".
        /// </summary>
        public string RuleBroken { get; private set; }

        /// <summary>
        /// Why the rule is broken.
        /// </summary>
        public string Reason { get; private set; }

        /// <summary>
        /// How to put it right; may be empty.
        /// </summary>
        public string HowToFix { get; private set; }

        /// <summary>
        /// "rule: reason (how to fix)".
        /// </summary>
        public override string ToString()
        {
            var text = string.Format("{0}: {1}", RuleBroken, Reason);
            return string.IsNullOrWhiteSpace(HowToFix) ? text : string.Format("{0} ({1})", text, HowToFix);
        }
    }
}
