/*
 * Holds a sensor's polling interval plus its status and required voltage, each held twice, as a
 * ...Value string and a plain string.
 */
namespace DRASANEX.Domain.ViewModels.DBTables
{
    public class DBTableSensorConfig
    {
        public DBTableSensorConfig()
        {
        }

        public int ReadEverySecond { get; set; }
        public string StatusValue { get; set; }
        public string Status { get; set; }
        public string VoltageRequiredValue { get; set; }
        public string VoltageRequired { get; set; }
    }
}
