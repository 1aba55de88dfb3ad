/*
 * Reads and writes the system settings and grid settings records as files through generic data
 * access factories, and turns app update text into a record. Both records live in one settings
 * directory, built from the data path and a settings directory name, under different file names.
 * Each factory keeps a directory and a file name between calls, so every public method sets both
 * before it loads or saves. Grid settings have a main file and a backup file. BackupGridSettings
 * copies a valid main file into the backup, and GetGridSettings reads the backup first and falls
 * back to the main file.
 */
using System;
using System.IO;
using System.Web.Script.Serialization;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Factories;
using DRASANEX.Data.Properties;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Data
{
    public class FileDataRepository : IFileDataRepository
    {
        public FileDataRepository()
        {
            _settingsFactory = new DataAccessFactory<DBTableSystemSettings>();
            _scheduleTask = new DataAccessFactory<DBTableScheduleTask>();
            _gridSettings = new DataAccessFactory<DBTableGridSettings>();
            _log = new LogService(GetType());

            _log.Debug("Directory - setting data: {0}", getDataPathSettingsDirectory());
            _log.Debug("Directory - schedule data: {0}", getDataPathScheduleDirectory());
        }

        public DBTableSystemSettings Get()
        {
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

        private string getDataPathSettingsDirectory()
        {
            return Path.Combine(Settings.Default.EasyAutomationDataPath, Settings.Default.SystemSettingsDirectoryName);
        }

        private string getDataPathScheduleDirectory()
        {
            return Path.Combine(Settings.Default.EasyAutomationDataPath, Settings.Default.ScheuleTaskDirectoryName);
        }

        /// <inheritdoc />
        public DBTableGridSettings GetGridSettings()
        {
            DBTableGridSettings result = null;
            _gridSettings.ChangeDirectoryLocation(getDataPathSettingsDirectory());

            try
            {
                // The backup file is tried first. An exception while reading it is swallowed and
                // treated like a missing file, so the main file still gets its turn.
                _gridSettings.ChangeFileName(Settings.Default.DataTableSettingsNameBk);
                result = _gridSettings.Load();
            }
            catch (Exception)
            {
                result = null;
            }

            // A backup that loads but has no DataTablesState counts as unusable, and only then is
            // the main file read. Unlike the backup read, a failure here is not caught and reaches
            // the caller.
            if (result == null || result.DataTablesState == null)
            {
                _gridSettings.ChangeFileName(Settings.Default.DataTableSettingsName);
                result = _gridSettings.Load();
            }

            return result;
        }

        public void SaveGridSettings(DBTableGridSettings settings)
        {
            _gridSettings.ChangeDirectoryLocation(getDataPathSettingsDirectory());
            // Saves go to the main file only; the backup changes only through BackupGridSettings.
            _gridSettings.ChangeFileName(Settings.Default.DataTableSettingsName);
            _gridSettings.Save(settings);
        }

        public void BackupGridSettings()
        {
            DBTableGridSettings result = null;
            _gridSettings.ChangeDirectoryLocation(getDataPathSettingsDirectory());
            _gridSettings.ChangeFileName(Settings.Default.DataTableSettingsName);
            result = _gridSettings.Load();

            // The backup is overwritten only when the main file loads with DataTablesState set, so
            // an empty or unreadable main file leaves the existing backup as it is.
            if (result != null && result.DataTablesState != null)
            {
                _gridSettings.ChangeFileName(Settings.Default.DataTableSettingsNameBk);
                _gridSettings.Save(result);
            }
        }

        /// <inheritdoc />
        public void ScheduleLogFile()
        {
        }

        public DBTableAppUpdate ParseAppUpdateFile(string input)
        {
            // A new serializer is made for each call. The input is JSON text mapped onto
            // DBTableAppUpdate, and nothing here catches what the serializer throws on malformed
            // input.
            return new JavaScriptSerializer().Deserialize<DBTableAppUpdate>(input);
        }

        #region privates members...

        private readonly DataAccessFactory<DBTableSystemSettings> _settingsFactory;
        private readonly DataAccessFactory<DBTableScheduleTask> _scheduleTask;
        private readonly DataAccessFactory<DBTableGridSettings> _gridSettings;
        private readonly LogService _log;

        #endregion
    }
}
