/*
 * Reports the outcome of a kill request for one device, keyed by the neuron ID passed in, and
 * starts as not completed.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class KillSwitchResponse : BaseResponse
    {
        public KillSwitchResponse(string neuronId)
        {
            this.NeuronId = neuronId;
            this.Completed = false;
        }

        public string NeuronId { get; set; }

        public string DisplayMessage { get; set; }

        public bool Completed { get; set; }

    }

}
