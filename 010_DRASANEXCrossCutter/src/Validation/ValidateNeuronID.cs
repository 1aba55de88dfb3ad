namespace DRASANEX.CrossCutter.Validation
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Checks that a value is a neuron id: 12 hexadecimal digits, e.g. 0503B6947400.
    /// </summary>
    public class ValidateNeuronID : ValidationBase
    {
        private static readonly Regex NeuronIdPattern = new Regex("^[0-9A-Fa-f]{12}$");
        private readonly string _neuronId;

        /// <summary>
        /// Creates the check of a neuron id.
        /// </summary>
        public ValidateNeuronID(string neuronId)
        {
            _neuronId = neuronId;
        }

        /// <summary>
        /// Adds a broken rule when the value is not 12 hexadecimal digits.
        /// </summary>
        public override void Validate()
        {
            if (_neuronId == null || !NeuronIdPattern.IsMatch(_neuronId))
            {
                RulesBroken.Add("Neuron ID", string.Format("'{0}' is not a neuron ID.", _neuronId), "Enter the 12 hexadecimal digits of the device's neuron ID, e.g. 0503B6947400.");
            }
        }
    }
}
