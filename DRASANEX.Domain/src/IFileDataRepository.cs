/*
 * Contract for file-stored system settings and grid settings, with a grid-settings backup,
 * ScheduleLogFile, and parsing of input text into a DBTableAppUpdate.
 */
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Domain
{
    public interface IFileDataRepository
    {
        DBTableSystemSettings Get();

        void Save(DBTableSystemSettings settingsData);

        DBTableGridSettings GetGridSettings();

        void SaveGridSettings(DBTableGridSettings settings);

        void BackupGridSettings();

        void ScheduleLogFile();

        DBTableAppUpdate ParseAppUpdateFile(string input);
    }
}
