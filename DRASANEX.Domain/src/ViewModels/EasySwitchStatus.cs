/*
 * Plain container for the string status values reported for a device. It has no logic and performs
 * no checks.
 */
namespace DRASANEX.Domain.ViewModels
{
    public class EasySwitchStatus
    {
       public string ItemStatus { get; set; }

       public string ProgramID { get; set; }

       public string ApplicationStatus { get; set; }

       public string CommissionStatus { get; set; }

       public string ChangeCommissionStatus { get; set; }

       public string GetTemplateStatus { get; set; }

       public string ImageDownloadStatus { get; set; }

       public string FetchNeuronIdStatus { get; set; }

       public string FetchProgIdStatus { get; set; }

       public string ChangeApplicationStatus { get; set; }


        /// <summary>
        /// Leaves every status null until set.
        /// </summary>
        public EasySwitchStatus() { }
    }
}
