/*
 * Holds one sensor sample: an integer voltage and a pulse count.
 */
namespace DRASANEX.Domain.ViewModels.DBTables
{
    public class DBTableSensorReading
    {
        public DBTableSensorReading()
        {
        }
        
        public int Voltage { get; set; }
        public int PulseCount { get; set; }
    }
}
