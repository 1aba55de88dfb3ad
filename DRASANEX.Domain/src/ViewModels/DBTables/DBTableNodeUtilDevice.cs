/*
 * Pairs a device NeuronId with a program id; Index starts at -1 and IsNew at false until set.
 */
namespace DRASANEX.Domain.ViewModels.DBTables
{
    public class DBTableNodeUtilDevice
    {
        public DBTableNodeUtilDevice()
        {
            Index = -1;
            IsNew = false;
        }

        public int Index { get; set; }
        public string NeuronId { get; set; }
        public string ProgramId { get; set; }
        public bool IsNew { get; set; }
    }
}
