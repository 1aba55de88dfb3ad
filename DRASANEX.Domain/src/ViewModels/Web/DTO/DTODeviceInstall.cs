/*
 * Request model that carries a device NeuronID and the program id to install on it.
 */
namespace DRASANEX.Domain.ViewModels.Web.DTO
{
    [System.Serializable]
    public class DTODeviceInstall
    {
        public DTODeviceInstall()
        {

        }

        public string NeuronID { get; set; }
        public string ProgrammID { get; set; }
    }
}
