/*
 * Implements the same switch repository contract against a separate directory, named as the switch
 * directory with "Test" appended, with no backup copies or recovery. One data access factory is
 * shared by all methods and keeps its directory and file name between calls. FileList points that
 * factory at the test directory before the list methods set only file names, and single-record
 * methods set both. As in the main repository, loaded switches have their group entries filled
 * from the member switches, looked up one level deep.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Factories;
using DRASANEX.Data.Properties;
using DRASANEX.Domain;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Data
{
    public class FileDataSwitchTestRepository : IFileDataSwitchRepository
    {
        public FileDataSwitchTestRepository()
        {
            _easySwitchFactory = new DataAccessFactory<DBTableEasySwitch>();
            _factory = new DBTableEasySwitchFactory();
            _log = new LogService(GetType());

            _log.Debug("Directory - switch data: {0}", getDataPathSwitchDirectory());
        }

        public void Delete(string NeuronID)
        {
            _easySwitchFactory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            _easySwitchFactory.ChangeFileName(NeuronID);
            _easySwitchFactory.Delete();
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
            _easySwitchFactory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            _easySwitchFactory.ChangeFileName(NeuronID);
            var result = _easySwitchFactory.Load();
            // There is no try here, so read errors and errors while filling groups reach the
            // caller.
            if (withGroups)
                updateGroupServiceData(result);
            return result;
        }

        public List<DBTableEasySwitch> GetEasySwitches()
        {
            var result = new List<DBTableEasySwitch>();
            foreach (var item in FileList())
            {
                var file = Path.GetFileNameWithoutExtension(item);
                // Only the file name changes per pass. FileList set the directory, and the group
                // lookups in updateGroupServiceData reset it to the same test directory, so the
                // next pass still reads from there.
                _easySwitchFactory.ChangeFileName(file);
                var response = _easySwitchFactory.Load();
                updateGroupServiceData(response);
                result.Add(response);
            }

            return result;
        }

        public void Save(DBTableEasySwitch easySwitchData)
        {
            _easySwitchFactory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            _easySwitchFactory.ChangeFileName(easySwitchData.NeuronID);
            _easySwitchFactory.Save(easySwitchData);
        }

        private string getDataPathSwitchDirectory()
        {
            return Path.Combine(Settings.Default.EasyAutomationDataPath, $"{Settings.Default.EasySwitchDirectoryName}Test");
        }

        private void updateGroupServiceData(DBTableEasySwitch switchData)
        {
            if (!switchData.Group.HasGroups) return;

            foreach (var group in switchData.Group.Groups)
            {
                // The member lookup moves the shared factory's file name to the member, and the
                // calling loop sets its own name again before its next Load. Port selection
                // follows the same rule as the main repository: "0" is tested before "1".
                var item = this.Get(group.NeuronID, false);
                group.ESDescription = item.Description;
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
            group.PortUseValue = System.Convert.ToInt32(port.UseValue);
        }

        public List<DBTableEasySwitch> GetActiveEasySwitches()
        {
            var result = new List<DBTableEasySwitch>();
            foreach (var item in FileList())
            {
                var file = Path.GetFileNameWithoutExtension(item);
                _easySwitchFactory.ChangeFileName(file);
                var response = _easySwitchFactory.Load();
                // Deleted switches are skipped before their groups are filled, so no member
                // lookups are made for them.
                if (!response.IsDeleted)
                {
                    updateGroupServiceData(response);
                    result.Add(response);
                }
            }

            return result;
        }

        #region privates members...

        /// <summary>
        /// Data Access factory for easy switches.
        /// </summary>
        private readonly DataAccessFactory<DBTableEasySwitch> _easySwitchFactory;
        private readonly DBTableEasySwitchFactory _factory;
        private LogService _log;
        private string[] FileList()
        {
            string folder = getDataPathSwitchDirectory();
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // Setting the shared factory's directory here is a side effect that GetEasySwitches
            // and GetActiveEasySwitches depend on.
            _easySwitchFactory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            return Directory.GetFiles(getDataPathSwitchDirectory(), Settings.Default.SystemSettingsFileExtension);
        }

        #endregion
    }
}
