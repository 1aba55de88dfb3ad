/*
 * Stores each switch record as a file named by its NeuronID in a switch directory, with a second
 * copy in a backup directory used to recover damaged main files. Every method builds its own data
 * access factory, so no directory or file name carries over between calls. Reads treat a null
 * record or an empty NeuronID as an invalid file: they log it, load the same name from the backup
 * directory and, if that copy is valid, write it back to the main directory. Valid switches then
 * have their group entries filled in from the switches they point to, one level deep. Save
 * refreshes the backup at most about once an hour.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Factories;
using DRASANEX.Data.Properties;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Data
{
    public class FileDataSwitchRepository : IFileDataSwitchRepository
    {
        public FileDataSwitchRepository()
        {
            _log = new LogService(GetType());
            _log.Debug("Directory - switch data: {0}", getDataPathSwitchDirectory());
        }

        public void Delete(string NeuronID)
        {
            var factory = new DataAccessFactory<DBTableEasySwitch>();
            factory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            factory.ChangeFileName(NeuronID);
            // Removes the file from the main switch directory; the backup directory is not touched
            // by this method.
            factory.Delete();
        }

        public DBTableEasySwitch Get(string NeuronID)
        {
            return Get(NeuronID, true);
        }

        /// <summary>
        /// Loads a switch; its group members are read without their own groups, so that members listing each other end.
        /// </summary>
        private DBTableEasySwitch Get(string NeuronID, bool withGroups)
        {
            var factory = new DataAccessFactory<DBTableEasySwitch>();
            // Any exception, including one thrown while filling in group data, is logged and ends
            // in the null return below. Callers therefore see a failed read and a missing switch
            // the same way.
            try
            {
                factory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
                factory.ChangeFileName(NeuronID);
                var result = factory.Load();
                if (result == null || string.IsNullOrEmpty(result.NeuronID))
                {
                    _log.Error("File {0} has invalid format.", NeuronID);
                    // If the file is invalid, try using the backup file
                    factory.ChangeDirectoryLocation(getDataBackupPathSwitchDirectory());
                    // The factory still holds the file name set above, so this reads the same name
                    // from the backup directory.
                    result = factory.Load();
                    if (result != null && !string.IsNullOrEmpty(result.NeuronID))
                    {
                        // copy the backup file to the original folder
                        factory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
                        factory.Save(result);
                    }
                }
                // Checked again because the backup may be missing or invalid as well; in that case
                // null is returned with only the earlier log entry.
                if (result != null && !string.IsNullOrEmpty(result.NeuronID))
                {
                    // Only the public Get passes true here.
                    if (withGroups)
                        updateGroupServiceData(result);
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error("Failed to access file, NeuronID: {0} - Error: {1}", NeuronID, ex.Message);
            }
            return null;
        }

        public List<DBTableEasySwitch> GetEasySwitches()
        {
            var factory = new DataAccessFactory<DBTableEasySwitch>();
            var result = new List<DBTableEasySwitch>();
            foreach (var file in FileList())
            {
                // Each file has its own try, so one unreadable or failing file is logged and
                // skipped while the rest are still returned.
                try
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    // The directory is reset on every pass because a failed recovery in the
                    // previous pass leaves the factory pointing at the backup directory.
                    factory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
                    factory.ChangeFileName(fileName);
                    var data = factory.Load();
                    if (data == null || string.IsNullOrEmpty(data.NeuronID))
                    {
                        _log.Error("File {0} has invalid format.", file);
                        // If the file is invalid, try using the backup file
                        factory.ChangeDirectoryLocation(getDataBackupPathSwitchDirectory());
                        data = factory.Load();
                        if (data != null && !string.IsNullOrEmpty(data.NeuronID))
                        {
                            // copy the backup file to the original folder
                            factory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
                            factory.Save(data);
                        }
                    }
                    if (data != null && !string.IsNullOrEmpty(data.NeuronID))
                    {
                        updateGroupServiceData(data);
                        result.Add(data);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Failed to access file: {0} - Error: {1}", file, ex.Message);
                }
            }
            return result;
        }

        public void Save(DBTableEasySwitch easySwitchData)
        {
            var factory = new DataAccessFactory<DBTableEasySwitch>();
            factory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            factory.ChangeFileName(easySwitchData.NeuronID);
            // Nothing is written when the record or its NeuronID is null, since the NeuronID is
            // the file name.
            if (easySwitchData != null && easySwitchData.NeuronID != null)  // avoid saving blank NeuronID
            {
                factory.Save(easySwitchData);

                // Check the time written to the backup file...save a new one after 1 hour
                var expireDate = DateTime.Now.AddHours(-1);
                factory.ChangeDirectoryLocation(getDataBackupPathSwitchDirectory());
                // The factory still holds this switch's file name, so this reads the write time of
                // the same file in the backup directory.
                var lastTimeWritten = factory.GetLastWriteTime();
                if (lastTimeWritten == null || lastTimeWritten < expireDate)
                {
                    factory.Save(easySwitchData);
                }
            }
        }

        private string getDataPathSwitchDirectory()
        {
            return Path.Combine(Settings.Default.EasyAutomationDataPath, Settings.Default.EasySwitchDirectoryName);
        }

        private string getDataBackupPathSwitchDirectory()
        {
            return Path.Combine(Settings.Default.EasyAutomationDataPath, Settings.Default.EasySwitchBackupDirectoryName);
        }

        private void updateGroupServiceData(DBTableEasySwitch switchData)
        {
            if (!switchData.Group.HasGroups) return;

            foreach (var group in switchData.Group.Groups)
            {
                // The member is loaded without its own groups. A member that can't be read is
                // skipped, and its entry keeps the values it already had.
                var item = Get(group.NeuronID, false);
                if (item == null) continue;
                group.ESDescription = item.Description;
                // PortId is matched by substring, with the "0" test first. "Port0" maps to PortA
                // and "Port1" to PortB, while an ID containing both digits, such as "10", goes to
                // PortA. With neither digit, only ESDescription is updated.
                if (group.PortId.IndexOf("0", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    updateGroupItemData(group, item.PortA);
                }
                else if (group.PortId.IndexOf("1", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    updateGroupItemData(group, item.PortB);
                }
            }
        }

        private void updateGroupItemData(DBTableGroupItem group, DBTableEasyPort port)
        {
            group.PortDescription = port.Description;
            group.PortUse = port.Use;
            // Convert.ToInt32 throws on a value it can't convert. In the public reads that
            // exception is caught by their try, and the whole switch is reported as failed.
            group.PortUseValue = Convert.ToInt32(port.UseValue);
        }

        public List<DBTableEasySwitch> GetActiveEasySwitches()
        {
            var factory = new DataAccessFactory<DBTableEasySwitch>();
            var result = new List<DBTableEasySwitch>();
            foreach (var file in FileList())
            {
                try
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    factory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
                    factory.ChangeFileName(fileName);
                    var data = factory.Load();
                    if (data == null || string.IsNullOrEmpty(data.NeuronID))
                    {
                        _log.Error("File {0} has invalid format.", file);
                        // If the file is invalid, try using the backup file
                        factory.ChangeDirectoryLocation(getDataBackupPathSwitchDirectory());
                        data = factory.Load();
                        if (data != null && !string.IsNullOrEmpty(data.NeuronID))
                        {
                            // copy the backup file to the original folder
                            factory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
                            factory.Save(data);
                        }
                    }
                    // Recovery works as in GetEasySwitches. Switches marked IsDeleted are also
                    // left out, but only after they have been recovered from the backup.
                    if (data != null && !string.IsNullOrEmpty(data.NeuronID) && !data.IsDeleted)
                    {
                        updateGroupServiceData(data);
                        result.Add(data);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Failed to access file: {0} - Error: {1}", file, ex.Message);
                }
            }
            return result;
        }

        #region privates members...

        private LogService _log;

        private string[] FileList()
        {
            string folder = getDataPathSwitchDirectory();
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // A missing directory is created first, so an empty folder yields an empty array
            // rather than an exception. The file extension setting serves as the search pattern.
            return Directory.GetFiles(getDataPathSwitchDirectory(), Settings.Default.SystemSettingsFileExtension);
        }
        #endregion
    }
}
