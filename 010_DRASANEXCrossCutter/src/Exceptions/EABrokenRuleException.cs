namespace DRASANEX.CrossCutter.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    using DRASANEX.CrossCutter.Rules;

    /// <summary>
    /// Thrown when a validation finds broken rules; they travel with the exception.
    /// </summary>
    [Serializable]
    public class EABrokenRuleException : Exception
    {
        /// <summary>
        /// Creates the exception with the default message, which names this exception type.
        /// </summary>
        public EABrokenRuleException(ListOfBrokenRules rulesBroken)
        {
            RulesBroken = rulesBroken ?? new ListOfBrokenRules();
        }

        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public EABrokenRuleException(ListOfBrokenRules rulesBroken, string message)
            : base(message)
        {
            RulesBroken = rulesBroken ?? new ListOfBrokenRules();
        }

        /// <summary>
        /// Recreates the exception after it crossed the socket.
        /// </summary>
        protected EABrokenRuleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            RulesBroken = (ListOfBrokenRules)info.GetValue("RulesBroken", typeof(ListOfBrokenRules));
        }

        /// <summary>
        /// The rules broken.
        /// </summary>
        public ListOfBrokenRules RulesBroken { get; private set; }

        /// <summary>
        /// Keeps the broken rules when the exception is serialized.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("RulesBroken", RulesBroken);
        }
    }
}
