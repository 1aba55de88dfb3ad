/*
 * Stores each sensor record as its own file in the sensor directory under the data path, named by
 * its NeuronID, and supports load, save, delete and listing the whole directory. All of this goes
 * through one shared data access factory that keeps its directory and file name between calls.
 * Single-record methods set both, while GetEasySensor relies on FileList to point the factory at
 * the sensor directory before its loop sets only file names. GetActiveEasySensors is GetEasySensor
 * with records marked IsDeleted filtered out.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Factories;
using DRASANEX.Data.Properties;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Data
{
    public class FileDataSensorRepository : IFileDataSensorRepository
    {
        public FileDataSensorRepository()
        {
            _easySensorFactory = new DataAccessFactory<DBTableEasySensor>();
            _log = new LogService(GetType());
            _log.Debug("Directory - switch data: {0}", getDataPathSensorDirectory());
        }

        public void Delete(string NeuronID)
        {
            _easySensorFactory.ChangeDirectoryLocation(getDataPathSensorDirectory());
            _easySensorFactory.ChangeFileName(NeuronID);
            _easySensorFactory.Delete();
        }

        public DBTableEasySensor Get(string NeuronID)
        {
            _easySensorFactory.ChangeDirectoryLocation(getDataPathSensorDirectory());
            _easySensorFactory.ChangeFileName(NeuronID);
            return _easySensorFactory.Load();
        }

        public List<DBTableEasySensor> GetActiveEasySensors()
        {
            var data = GetEasySensor().Where(w => !w.IsDeleted);
            return data.ToList();
        }

        public List<DBTableEasySensor> GetEasySensor()
        {
            var result = new List<DBTableEasySensor>();
            foreach (var item in FileList())
            {
                // The extension is stripped because the factory is handed a bare name, the same
                // form as the NeuronID used by Get and Save. Files that load as null are left out
                // of the list.
                var file = Path.GetFileNameWithoutExtension(item);
                _easySensorFactory.ChangeFileName(file);
                var response = _easySensorFactory.Load();
                if (response != null)
                    result.Add(response);
            }

            return result;
        }

        public void Save(DBTableEasySensor easySensorData)
        {
            _easySensorFactory.ChangeDirectoryLocation(getDataPathSensorDirectory());
            _easySensorFactory.ChangeFileName(easySensorData.NeuronID);
            _easySensorFactory.Save(easySensorData);
        }

        private string getDataPathSensorDirectory()
        {
            return Path.Combine(Settings.Default.EasyAutomationDataPath, Settings.Default.EasySensorDirectoryName);
        }

        private string[] FileList()
        {
            var folder = getDataPathSensorDirectory();
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // Besides listing, this sets the factory's directory, which GetEasySensor depends on.
            // A missing directory is created, so an empty folder yields an empty array rather than
            // an exception. The file extension setting serves as the GetFiles search pattern.
            _easySensorFactory.ChangeDirectoryLocation(getDataPathSensorDirectory());
            return Directory.GetFiles(getDataPathSensorDirectory(), Settings.Default.SystemSettingsFileExtension);
        }

        #region privates members...

        private readonly DataAccessFactory<DBTableEasySensor> _easySensorFactory;
        private readonly LogService _log;

        #endregion
    }
}
