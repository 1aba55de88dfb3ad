/*
 * Contract for stored DBTableEasySensor records: list all of them or only the active ones, and
 * get, save or delete one by its NeuronID string.
 */
using DRASANEX.Domain.ViewModels.DBTables;
using System.Collections.Generic;

namespace DRASANEX.Domain
{
    public interface IFileDataSensorRepository
    {
        List<DBTableEasySensor> GetEasySensor();
        List<DBTableEasySensor> GetActiveEasySensors();
        DBTableEasySensor Get(string NeuronID);
        void Save(DBTableEasySensor easySensorData);
        void Delete(string NeuronID);
    }
}
