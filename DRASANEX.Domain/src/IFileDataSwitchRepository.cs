/*
 * Contract for stored DBTableEasySwitch records: list all of them or only the active ones, and
 * get, save or delete one by its NeuronID string.
 */
using DRASANEX.Domain.ViewModels.DBTables;
using System.Collections.Generic;

namespace DRASANEX.Domain
{
    public interface IFileDataSwitchRepository
    {
        List<DBTableEasySwitch> GetEasySwitches();
        List<DBTableEasySwitch> GetActiveEasySwitches();
        DBTableEasySwitch Get(string NeuronID);
        void Save(DBTableEasySwitch easySwitchData);
        void Delete(string NeuronID);
    }
}
