/*
 * Loads the system settings file once and caches it in a static field for the rest of the process,
 * copying its LonInterface into the shared application settings whenever one is present.
 */
using DRASANEX.CrossCutter;
using DRASANEX.Data.Factories;
using DRASANEX.Domain.ViewModels.DBTables;
using System.IO;

namespace DRASANEX.Data
{
    internal class SystemSettings
    {
        /// <summary>
        /// Stays null when the load returns null, so each later call tries the load again.
        /// </summary>
        static DBTableSystemSettings dbTableSystemSettings;
        public static DBTableSystemSettings getDBTableSystemSettings()
        {
            if (dbTableSystemSettings == null)
            {
                var dataAccessFactory = new DataAccessFactory<DBTableSystemSettings>();
                // The folder is the data path joined with the settings directory name; the file
                // name is set on its own.
                var pathname = Path.Combine(Properties.Settings.Default.EasyAutomationDataPath, Properties.Settings.Default.SystemSettingsDirectoryName);
                dataAccessFactory.ChangeDirectoryLocation(pathname);
                dataAccessFactory.ChangeFileName(Properties.Settings.Default.SystemSettingsFileName);

                dbTableSystemSettings = dataAccessFactory.Load();

                if (dbTableSystemSettings != null && dbTableSystemSettings.LonInterface != null)
                {
                    EAAppSettings.LonInterface = dbTableSystemSettings.LonInterface;
                }


            }

            return dbTableSystemSettings;
        }
    }
}
