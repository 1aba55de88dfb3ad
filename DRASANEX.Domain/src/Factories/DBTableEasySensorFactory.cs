/*
 * Resets an existing EasySensor record in place to fixed default values: firmware string, all-zero
 * neuron ID, empty description, unavailable status, and an active configuration reading every
 * second.
 */
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Domain.Factories
{
	public class DBTableEasySensorFactory
	{
		public DBTableEasySensorFactory()
		{
		}

		public void FactoryDefault(DBTableEasySensor tblEasySensor)
		{
			tblEasySensor.Firmware = "3120-V14";
			tblEasySensor.NeuronID = "000000000000";
			tblEasySensor.Description = string.Empty;
            tblEasySensor.StatusValue = "Not Available";
            tblEasySensor.Configuration.ReadEverySecond = 1;
            tblEasySensor.Configuration.Status = "Active";
        }
	}
}
