/*
 * Request model that carries a device NeuronID and a reason for removing it.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    [System.Serializable]
    public class DTODeviceRemoval
    {
        public string NeuronID { get; set; }
        public string DeletedReason { get; set; }
        public DTODeviceRemoval()
        {

        }
    }
}
