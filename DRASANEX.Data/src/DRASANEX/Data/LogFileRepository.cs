/*
 * Reads and prunes log files kept in a Logs folder inside the parent of the configured data path.
 * GetActivtyLog parses the activity log into numbered entries on a response object, and it reports
 * a missing file or a read error as a response error rather than an exception. PurgingOldLogFiles
 * deletes whole files by last write time. The static PurgingOldActivityLog keeps the activity log
 * file but rewrites it without lines older than the configured retention. Activity log lines are
 * split on '~', with the first field holding the timestamp.
 */
using System;
using DRASANEX.CrossCutter;
using System.IO;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Data.Factories;

namespace DRASANEX.Data
{
    public class LogFileRepository : ILogFileRepository
    {
        public void GetActivtyLog(ActivityLogRequest request, ActivityLogResponse response)
        {
            // Path.GetDirectoryName drops the last segment of the data path, so Logs is looked for
            // beside the data directory, not inside it. A data path ending in a separator keeps
            // its full path.
            var path = Path.GetDirectoryName(DRASANEX.Data.Properties.Settings.Default.EasyAutomationDataPath);
            if (Directory.Exists(path) == false) 
                throw new DirectoryNotFoundException($"Could not find the following directory: {path}");

            string file = Path.Combine(path, "Logs", DRASANEX.Data.Properties.Settings.Default.ActivityLog);
            string message = $"Sorry but we couldn't locate this file '{DRASANEX.Data.Properties.Settings.Default.ActivityLog}' in this directory '{path}'.";
            var id = 1;
            try
            { 
                if(File.Exists(file))
                {
                    // Read and Delete sharing lets the log be read while another process still has
                    // it open for writing.
                    using (var fs = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        StreamReader activity_log_file = new StreamReader(fs);
                        while (activity_log_file.EndOfStream == false)
                        {
                            string line = activity_log_file.ReadLine();
                            if (string.IsNullOrWhiteSpace(line) == false)
                            {
                                // Example: "a~b~c" gives an entry with "a" and "b", and "c" is
                                // dropped. A line without '~' has one field and is skipped without
                                // using an id, so ids stay consecutive.
                                var values = line.Split('~');
                                if (values.Length > 1)
                                    response.AddActivity(id++, values[0], values[1]);
                            }
                        }
                        activity_log_file.Close();
                    }
                    // Sorting runs once, after all lines are added. Only a missing parent
                    // directory throws; a missing file becomes the message above, and any read
                    // exception becomes a response error.
                    response.SortDesc();
                }
                else response.AddError(message);

            }
            catch(Exception ex)
            {
                response.AddError(ex.Message);
            }

        }

        public void PurgingOldLogFiles(DateTime limitDate)
        {
            var path = Path.GetDirectoryName(DRASANEX.Data.Properties.Settings.Default.EasyAutomationDataPath);
            if (Directory.Exists(path) == false) 
                throw new DirectoryNotFoundException($"Could not find the following directory: {path}");

            string folder = Path.Combine(path, "Logs");
            string errorMsg = "";
            // Directory.GetFiles throws when the Logs folder itself is missing, and that is not
            // caught. A file that can't be deleted doesn't stop the loop: its path and error are
            // appended, and a single exception naming all of them is thrown after every file has
            // been tried.
            foreach (var logfile in Directory.GetFiles(folder))
            {
                try
                {
                    if (File.GetLastWriteTime(logfile) < limitDate)
                    {
                        File.Delete(logfile);
                    }
                }
                catch (Exception ex)
                {
                    if (errorMsg == "")
                    {
                        errorMsg = "ERROR in PurgingOldLogFiles - Can not delete these files: ";
                    }
                    errorMsg = errorMsg + logfile + " " + ex.Message;
                }
            }
            if (errorMsg != "")
            {
                throw new Exception(errorMsg);
            }
        }

        public static void PurgingOldActivityLog()
        {
            var sysSettings = SystemSettings.getDBTableSystemSettings();
            int daysPurgeOldLogFiles = 0; // days to keep in the log file
            // A missing settings record, or a value that doesn't parse as an integer, falls back
            // to 14 days.
            if (sysSettings == null || int.TryParse(sysSettings.PurgingOldLogFiles, out daysPurgeOldLogFiles) == false)
                daysPurgeOldLogFiles = 14;  // if we can't get the system setting for purging the old log files

            // Example: with 14 days, a line stamped 20 days ago is older than this point and is
            // dropped, while one stamped 3 days ago is kept.
            var deleteTimePoint = DateTime.Now.AddDays(-daysPurgeOldLogFiles);
            var path = Path.GetDirectoryName(Properties.Settings.Default.EasyAutomationDataPath);
            if (!Directory.Exists(path)) return;

            string file = Path.Combine(path, "Logs", Properties.Settings.Default.ActivityLog);
            var dt = deleteTimePoint.AddDays(-1);

            try
            {

                if (File.Exists(file))
                {
                    // All lines are read into memory before the file is reopened with
                    // FileMode.Create, which truncates it. Reading after the reopen would find an
                    // empty file.
                    string[] lines = File.ReadAllLines(file);


                    using (var fs = File.Open(file, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete))
                    {
                        StreamWriter activity_log_file = new StreamWriter(fs);
                        foreach (var line in lines)
                        {
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                var stamp = line.Split('~')[0];
                                // Only the first 19 characters of the first '~' field are parsed,
                                // with DateTime.TryParse and the current culture. A shorter or
                                // unparseable stamp gets a date one day before the cut point, so
                                // that line is removed; blank lines are dropped too.
                                if (stamp.Length < 19 || !DateTime.TryParse(stamp.Substring(0, 19), out dt))
                                    dt = deleteTimePoint.AddDays(-1);
                                if (dt > deleteTimePoint)  // save if the log date > purge date
                                    activity_log_file.WriteLine(line);
                            }
                        }
                        activity_log_file.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the method here without being passed on to the caller.
                string errMsg = ex.Message;
            }
        }
    }
}
