namespace DRASANEX.CrossCutter.Rules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The rules broken by a validation.
    /// </summary>
    [Serializable]
    public class ListOfBrokenRules
    {
        /// <summary>
        /// Creates an empty list.
        /// </summary>
        public ListOfBrokenRules()
        {
            BrokenRules = new List<BrokenRule>();
        }

        /// <summary>
        /// The broken rules in the order added.
        /// </summary>
        public List<BrokenRule> BrokenRules { get; private set; }

        /// <summary>
        /// True when at least one rule is broken.
        /// </summary>
        public bool HasBrokenRules
        {
            get { return BrokenRules.Count > 0; }
        }

        /// <summary>
        /// Adds a broken rule and why.
        /// </summary>
        public void Add(string ruleBroken, string reason)
        {
            Add(ruleBroken, reason, string.Empty);
        }

        /// <summary>
        /// Adds a broken rule, why, and how to fix it.
        /// </summary>
        public void Add(string ruleBroken, string reason, string howToFix)
        {
            BrokenRules.Add(new BrokenRule(ruleBroken, reason, howToFix));
        }

        /// <summary>
        /// Adds the rules of another list.
        /// </summary>
        public void Add(ListOfBrokenRules rules)
        {
            if (rules != null)
            {
                BrokenRules.AddRange(rules.BrokenRules);
            }
        }

        /// <summary>
        /// The broken rules as text, one per line.
        /// </summary>
        public string StringOfRules()
        {
            return string.Join(Environment.NewLine, BrokenRules.Select(r => r.ToString()));
        }

        /// <summary>
        /// Same as <see cref="StringOfRules"/>.
        /// </summary>
        public override string ToString()
        {
            return StringOfRules();
        }
    }
}
