/*
 * Reads and writes old-format switch records, one JSON file per switch named by its neuron ID, all
 * inside a BackupV1 subfolder of the switch directory. The switch directory is the configured data
 * path, or the override given to the constructor, joined with the configured switch directory
 * name. Every operation repoints the shared DataAccessFactory at that folder and file before using
 * it, so calls on one instance must not overlap.
 */
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Mock.Factories;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels.DBTables;
using System.Collections.Generic;
using System.IO;

namespace DRASANEX.Data.Mock.Conversion
{
    public class FileDataSwitchRepositoryV1
    {
        private DataAccessFactory<DBTableEasySwitchOld> _easySwitchFactory;
        private LogService _log;
        /// <summary>
        /// Empty means the configured data path is used; see existingPathToSwitchDirectory.
        /// </summary>
        private string _easyAutomationDataPathOverride = string.Empty;

        public FileDataSwitchRepositoryV1() : base()
        {
            _easySwitchFactory = new DataAccessFactory<DBTableEasySwitchOld>();
            _log = new LogService(GetType());
            _log.Debug("Directory - switch data: {0}", this.getDataPathSwitchDirectory());
        }

        /// <summary>
        /// Runs the parameterless constructor first and then stores the override, which from then
        /// on replaces the configured data path.
        /// </summary>
        public FileDataSwitchRepositoryV1(string easyAutomationDataPathOverride)  : this()
        {
            this._easyAutomationDataPathOverride = easyAutomationDataPathOverride;
        }

        public void Delete(string NeuronID)
        {
            _easySwitchFactory.ChangeDirectoryLocation(this.getDataPathSwitchDirectory());
            _easySwitchFactory.ChangeFileName(NeuronID);
            _easySwitchFactory.Delete();
        }

        public DBTableEasySwitchOld Get(string NeuronID)
        {
            _easySwitchFactory.ChangeDirectoryLocation(this.getDataPathSwitchDirectory());
            _easySwitchFactory.ChangeFileName(NeuronID);
            return _easySwitchFactory.Load();
        }

        /// <summary>
        /// Creates the backup folder if it is missing, so an absent folder yields an empty list.
        /// Only files matching the configured SystemSettingsFileExtension pattern are loaded, each
        /// by its name without extension; for example, "ABC.jsn" is loaded as neuron ID "ABC".
        /// </summary>
        public List<DBTableEasySwitchOld> GetEasySwitches()
        {
            var devices = new List<DBTableEasySwitchOld>();
            var path = this.getDataPathSwitchDirectory();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            _easySwitchFactory.ChangeDirectoryLocation(this.getDataPathSwitchDirectory());
            var devicePaths = Directory.GetFiles(this.getDataPathSwitchDirectory(), Properties.Settings.Default.SystemSettingsFileExtension);
            foreach (var devicePath in devicePaths)
            {
                var neuronID = Path.GetFileNameWithoutExtension(devicePath);
                _easySwitchFactory.ChangeFileName(neuronID);
                devices.Add(_easySwitchFactory.Load());
            }

            return devices;
        }

        /// <summary>
        /// Writes into BackupV1 under the record's NeuronID and overwrites any file with that name.
        /// </summary>
        public void Save(DBTableEasySwitchOld easySwitchData)
        {
            _easySwitchFactory.ChangeDirectoryLocation(this.getDataPathSwitchDirectory());
            _easySwitchFactory.ChangeFileName(easySwitchData.NeuronID);
            _easySwitchFactory.Save(easySwitchData);
        }

        /// <summary>
        /// Old-format records always live in this subfolder; an override of "D" with the default
        /// directory name gives "D\SwitchData\BackupV1".
        /// </summary>
        public string getDataPathSwitchDirectory()
        {
            return Path.Combine(this.existingPathToSwitchDirectory(), "BackupV1");
        }

        /// <summary>
        /// Falls back to the configured data path when the override is null, empty or whitespace.
        /// </summary>
        public string existingPathToSwitchDirectory()
        {
            if (string.IsNullOrWhiteSpace(this._easyAutomationDataPathOverride))
            {
                return Path.Combine(Properties.Settings.Default.EasyAutomationDataPath,Properties.Settings.Default.EasySwitchDirectoryName);
            }
            return Path.Combine(this._easyAutomationDataPathOverride, Properties.Settings.Default.EasySwitchDirectoryName);
        }
    }
}
