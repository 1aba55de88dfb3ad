/*
 * Reads, writes and deletes one file per switch, named by its NeuronID, in a switch folder. The
 * folder lies under a path given to the constructor, or under the configured data path. One
 * DataAccessFactory is shared by all methods, so each call sets the directory and file name before
 * loading. The listing methods rely on FileList to set the directory once, then change only the
 * file name for each file. Every switch returned by a read has its group members filled in with
 * the description and port data of the switches they refer to, read through the same factory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Mock.Factories;
using DRASANEX.Data.Mock.Properties;
using DRASANEX.Domain;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Data.Mock
{
    public class FileDataSwitchRepositoryMock : IFileDataSwitchRepository
    {
        private DataAccessFactory<DBTableEasySwitch> _easySwitchFactory;
        private LogService _log;
        private DBTableEasySwitchFactory _factory;
        /// <summary>
        /// An empty or whitespace value means the configured data path is used; see
        /// getDataPathSwitchDirectory.
        /// </summary>
        private string _easyAutomationDataPathOverride = string.Empty;

        /// <summary>
        /// Chains to the other constructor with an empty override, so the configured data path
        /// applies.
        /// </summary>
        public FileDataSwitchRepositoryMock() : this(string.Empty)
        {
        }

        public FileDataSwitchRepositoryMock(string easyAutomationDataPathOverride)
        {
            _easyAutomationDataPathOverride = easyAutomationDataPathOverride;
            _easySwitchFactory = new DataAccessFactory<DBTableEasySwitch>();
            _factory = new DBTableEasySwitchFactory();
            _log = new LogService(this.GetType());
            this._log.Debug("Directory - switch data: {0}", getDataPathSwitchDirectory());
        }

        #region Switch

        public void Delete(string NeuronID)
        {
            _easySwitchFactory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            _easySwitchFactory.ChangeFileName(NeuronID);

            _easySwitchFactory.Delete();
        }

        public DBTableEasySwitch Get(string NeuronID)
        {
            _easySwitchFactory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            _easySwitchFactory.ChangeFileName(NeuronID);

            var data = _easySwitchFactory.Load();
            updateGroupServiceData(data);
            return data;
        }

        /// <summary>
        /// This includes switches flagged as deleted; GetActiveEasySwitches is the filtered form.
        /// </summary>
        public List<DBTableEasySwitch> GetEasySwitches()
        {
            List<DBTableEasySwitch> resultList = new List<DBTableEasySwitch>();
            foreach (var file in FileList())
            {
                var fileNameWithoutPath = Path.GetFileNameWithoutExtension(file);
                // The directory is not set here because FileList has already pointed the shared
                // factory at the switch folder.
                _easySwitchFactory.ChangeFileName(fileNameWithoutPath);

                var easySwitchData = _easySwitchFactory.Load();
                
                updateGroupServiceData(easySwitchData);
                resultList.Add(easySwitchData);
            }
            return resultList;
        }

        public void Save(DBTableEasySwitch easySwitchData)
        {
            _easySwitchFactory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            // The file is keyed by the switch's own NeuronID, so Get(NeuronID) and
            // Delete(NeuronID) address the same file.
            _easySwitchFactory.ChangeFileName(easySwitchData.NeuronID);

            _easySwitchFactory.Save(easySwitchData);
        }

        private string getDataPathSwitchDirectory()
        {
            if (string.IsNullOrWhiteSpace(_easyAutomationDataPathOverride))
            {
                return Path.Combine(Settings.Default.EasyAutomationDataPath, Settings.Default.EasySwitchDirectoryName);
            }
            else
            {
                return Path.Combine(_easyAutomationDataPathOverride, Settings.Default.EasySwitchDirectoryName);
            }
        }

        private void updateGroupServiceData(DBTableEasySwitch switchData)
        {
            // A switch without groups is returned unchanged.
            if (!switchData.Group.HasGroups)
            {
                return;
            }
            foreach (DBTableGroupItem item in switchData.Group.Groups)
            {
                // The member is read without its own groups, so members that list each other do not recurse.
                _easySwitchFactory.ChangeFileName(item.NeuronID);
                var groupItemSwitchData = _easySwitchFactory.Load();
                item.ESDescription = groupItemSwitchData.Description;

                // PortId is matched by substring, and "0" is tested first. "0" or "Port0" maps to
                // port A and "1" maps to port B. An id holding both, such as "10", still counts as
                // A. An id with neither gets only the description.
                if (item.PortId.IndexOf("0", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    updateGroupItemData(item, groupItemSwitchData.PortA);
                }
                else if (item.PortId.IndexOf("1", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    updateGroupItemData(item, groupItemSwitchData.PortB);
                }
            }

        }

        private void updateGroupItemData(DBTableGroupItem group, DBTableEasyPort port)
        {
            group.PortDescription = port.Description;
            group.PortUse = port.Use;
            // Convert.ToInt32 throws if UseValue cannot be converted to an int.
            group.PortUseValue = Convert.ToInt32(port.UseValue);
        }
        #endregion

        #region ActiveSwitch

        public List<DBTableEasySwitch> GetActiveEasySwitches()
        {
            List<DBTableEasySwitch> resultList = new List<DBTableEasySwitch>();
            foreach (var file in FileList())
            {
                var fileNameWithoutPath = Path.GetFileNameWithoutExtension(file);
                _easySwitchFactory.ChangeFileName(fileNameWithoutPath);

                var data = _easySwitchFactory.Load();
                // Deleted switches are skipped before their group data is loaded, so only kept
                // entries pay for the extra member reads.
                if (data.IsDeleted == false)
                {
                    updateGroupServiceData(data);
                    resultList.Add(data);
                }
            }

            return resultList;
        }

        private string[] FileList()
        {
            var dataPath = getDataPathSwitchDirectory();
            // Creating a missing folder lets a first run list zero files instead of failing in
            // Directory.GetFiles.
            if (Directory.Exists(dataPath) == false)
            {
                Directory.CreateDirectory(dataPath);
            }

            _easySwitchFactory.ChangeDirectoryLocation(getDataPathSwitchDirectory());
            // The configured extension setting is used as the search pattern. The callers cut the
            // full paths returned here back to bare file names.
            return Directory.GetFiles(getDataPathSwitchDirectory(), Settings.Default.SystemSettingsFileExtension);
        }
        #endregion
    }
}
