/*
 * Holds a device's neuron ID and program ID as read from the network service, and flags an entry
 * whose program ID begins with twelve zeros as having none.
 */
using DRASANEX.CrossCutter.Helper;

namespace DRASANEX.Domain.ViewModels.OpenLNS
{
    /// <summary>
    /// Device Structure
    /// </summary>
    public class OpenLnsItemRegister
    {

        public OpenLnsItemRegister()
        {
        }

        public OpenLnsItemRegister(string neuronId, string progamId)
        {
            this.NeuronId = neuronId;
            this.ProgramId = progamId;
        }



        public string NeuronId { get; set; }


        public string ProgramId { get; set; }

        /// <summary>
        /// On some Cases Unfortunately the API has returned a Program Id of Zero  - 000000000000
        /// </summary>
        public bool HasNoProgramId
        {
            get
            {
                bool result = false;
                var programmIdSafe = FormatingHelper.CheckIsNull(this.ProgramId);


                // An empty program ID skips the prefix test, so HasNoProgramId stays false for it;
                // only the zero prefix sets it.
                if (programmIdSafe.Length > 0)
                {
                    result = programmIdSafe.StartsWith("000000000000");
                }


                return result;
            }

        }
    }


}
