/*
 * Converts switch records from the old format to the new one in two passes: first the default data
 * location, then a fixed data directory. Each pass moves every file out of the switch directory
 * into its BackupV1 subfolder. It then reads the old records back from that backup, converts each
 * one with DBTableConversion.V1toV2, and saves the result through the new-format repository. The
 * move has to come first because the old-format repository reads only from the backup folder.
 */
namespace DRASANEX.Data.Mock.Conversion
{
    using DRASANEX.CrossCutter.Logging;
    using DRASANEX.Domain.Factories;
    using DRASANEX.Domain.ViewModels.DBTables;
    using System;
    using System.IO;
    using System.Linq;

    public class DBTableFileV1Conversion
    {
        /// <summary>
        /// Reassigned for each pass in ConvertFileV1ToV2; runConversionProcess expects both fields
        /// to point at the same data path.
        /// </summary>
        private FileDataSwitchRepositoryV1 _version1;
        private FileDataSwitchRepositoryMock _newDataVersion;
        private LogService _log;

        public DBTableFileV1Conversion()
        {
            _log = new LogService(GetType());
            _log.Debug("Conversion - V1 files to V2");
        }

        /// <summary>
        /// Each pass uses whatever the fields hold at that moment, so both repositories must be
        /// assigned before their runConversionProcess call.
        /// </summary>
        public void ConvertFileV1ToV2()
        {
            _log.Debug("Converting - Mock data files to V2");
            _version1 = new FileDataSwitchRepositoryV1();
            _newDataVersion = new FileDataSwitchRepositoryMock();
            
            this.runConversionProcess();
            
            _log.Debug("Converting - Actual data files to V2");
            var pathSwitchData = @"c:\EasyAutomation\Data";
            _version1 = new FileDataSwitchRepositoryV1(pathSwitchData);
            _newDataVersion = new FileDataSwitchRepositoryMock(pathSwitchData);
            this.runConversionProcess();
        }

        private void runConversionProcess()
        {
            _log.Debug("Starting conversion process.");
            this.movefilesToBackupLocation();
            this.convertFiles();
        }

        /// <summary>
        /// Moves every file in the switch directory, not only those matching the settings
        /// extension. File.Move throws if a file with the same name is already in the backup
        /// folder, and Directory.GetFiles throws if the source directory is missing; either stops
        /// the pass before any conversion.
        /// </summary>
        private void movefilesToBackupLocation()
        {
            var sourceDirectory = _version1.existingPathToSwitchDirectory();
            var movingDirectory = _version1.getDataPathSwitchDirectory();
            _log.Info($"Current file location: {sourceDirectory}");
            _log.Info($"Moving file location: {movingDirectory}");

            // CheckEnsureDirectoryInMovingLoation
            if (!Directory.Exists(movingDirectory))
            {
                _log.Info($"Creating moving directory");
                Directory.CreateDirectory(movingDirectory);
            }

            string[] files = Directory.GetFiles(sourceDirectory);
            foreach (string file in files)
            {
                File.Move(file, Path.Combine(movingDirectory, Path.GetFileName(file)));
            } 
        }

        /// <summary>
        /// Reads from the backup folder that movefilesToBackupLocation has just filled; if that
        /// folder is empty, the loop saves nothing.
        /// </summary>
        private void convertFiles()
        {
            var factory = new DBTableConversion();

            _log.Debug("Getting files - V1.");
            var dbEasySwitches = _version1.GetEasySwitches();
            _log.Debug("Number V1 files found: {0}.", dbEasySwitches.Count);
            foreach (var easySwitch in dbEasySwitches)
            {
                _log.Debug("Converting file - NeuronID: {0}", easySwitch.NeuronID);
                var newEasySwitch = factory.V1toV2(easySwitch);
                _log.Debug("Converted - Saving back to original file location.");
                _newDataVersion.Save(newEasySwitch);
                _log.Debug("Done.");
            }
        }
    }
}
