/*
 * Stores the system settings and the grid settings as files in one settings folder under the
 * configured data path. Each kind of settings goes through its own DataAccessFactory. Every load
 * or save first points its factory at that folder and file name, so the calls need no set order.
 * App update text becomes a DBTableAppUpdate through JSON deserialization, and the constructor
 * only records both data folders in the debug log.
 */
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Mock.Factories;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels.DBTables;
using System;
using System.IO;
using DRASANEX.Data.Mock.Properties;
using DRASANEX.Domain.ViewModels.Web;
using System.Web.Script.Serialization;

namespace DRASANEX.Data.Mock
{
    public class FileDataRepositoryMock : IFileDataRepository
    {

        private DataAccessFactory<DBTableSystemSettings> _settingsFactory;
        private DataAccessFactory<DBTableGridSettings> _gridSettings;
        private LogService _log;

        public FileDataRepositoryMock()
        {
            _settingsFactory = new DataAccessFactory<DBTableSystemSettings>();
            _gridSettings = new DataAccessFactory<DBTableGridSettings>();
            _log = new LogService(this.GetType());
            // The switch folder is computed here only for this log line; this class reads no
            // switch files.
            this._log.Debug("Directory - switch data: {0}", getDataPathSwitchDirectory());
            this._log.Debug("Directory - setting data: {0}", getDataPathSettingsDirectory());

        }

        #region SETTING
        public DBTableSystemSettings Get()
        {
            // Directory and file name are set on each call rather than once in the constructor, so
            // the target never depends on an earlier call.
            _settingsFactory.ChangeDirectoryLocation(getDataPathSettingsDirectory());
            _settingsFactory.ChangeFileName(Settings.Default.SystemSettingsFileName);

            return _settingsFactory.Load();
        }

        public void Save(DBTableSystemSettings settingsData)
        {
            _settingsFactory.ChangeDirectoryLocation(getDataPathSettingsDirectory());
            _settingsFactory.ChangeFileName(Settings.Default.SystemSettingsFileName);

            _settingsFactory.Save(settingsData);
        }

        private string getDataPathSwitchDirectory()
        {
            return Path.Combine(Settings.Default.EasyAutomationDataPath, Settings.Default.EasySwitchDirectoryName);
        }

        private string getDataPathSettingsDirectory()
        {
            return Path.Combine(Settings.Default.EasyAutomationDataPath, Settings.Default.SystemSettingsDirectoryName);
        }

        public DBTableGridSettings GetGridSettings()
        {
            // This is the same folder as the system settings but a different file name, so both
            // files sit side by side.
            _gridSettings.ChangeDirectoryLocation(getDataPathSettingsDirectory());
            _gridSettings.ChangeFileName(Settings.Default.DataTableSettingsName);

            return _gridSettings.Load();
        }

        public void SaveGridSettings(DBTableGridSettings settings)
        {
            _gridSettings.ChangeDirectoryLocation(getDataPathSettingsDirectory());
            _gridSettings.ChangeFileName(Settings.Default.DataTableSettingsName);

            _gridSettings.Save(settings);
        }
        #endregion SETTING

        public void ScheduleLogFile()
        {
            throw new NotImplementedException();
        }

        public DBTableAppUpdate ParseAppUpdateFile(string input)
        {
            // JavaScriptSerializer matches JSON property names to DBTableAppUpdate members, and
            // Deserialize throws on malformed input.
            return new JavaScriptSerializer().Deserialize<DBTableAppUpdate>(input);
        }

        public void BackupGridSettings()
        {
            throw new NotImplementedException();
        }
    }
}
