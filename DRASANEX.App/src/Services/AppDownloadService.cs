/*
 * Downloads an update zip from a URL into a local folder, after moving any zips already in that
 * folder into a Backups subfolder. Settings come either from three constructor arguments or from
 * command-line style arguments of the form /name=value, and Start then does the whole job. Any
 * error inside Start is logged and swallowed, so callers get neither an exception nor a success
 * flag.
 */
using System;
using System.IO;
using System.Net;
using DRASANEX.CrossCutter.Logging;

namespace DRASANEX.App.Services
{
    public class AppDownloadService
    {
        private LogService _log;
        private string _url;
        private string _zipFileName;
        private string _saveLoacation;

        /// <summary>
        /// Stores the three settings as given; none of them are checked here.
        /// </summary>
        public AppDownloadService(string url, string zipFileName, string saveLoacation)
        {
            _log = new LogService(typeof(AppDownloadService));
            _url = url;
            _zipFileName = zipFileName;
            _saveLoacation = saveLoacation;
            _log.Debug("url: {0}", url);
            _log.Debug("zipFileName: {0}", zipFileName);
            _log.Debug("saveLoacation: {0}", saveLoacation);

        }

        /// <summary>
        /// Reads each argument that starts with /url=, /zipFileName= or /saveLoacation=. Unknown
        /// arguments are ignored, a repeated key keeps its last value, and a missing key leaves its
        /// field null. Example: "/zipFileName=u.zip" sets _zipFileName to "u.zip".
        /// </summary>
        public AppDownloadService(string[] args)
        {
            _log = new LogService(typeof(AppDownloadService));
            foreach (var item in args)
            {
                _log.Debug("args passed: {0}", item);
                if (item.StartsWith("/url="))
                {
                    _url = item.Replace("/url=", string.Empty);
                }
                else if (item.StartsWith("/zipFileName="))
                {
                    _zipFileName = item.Replace("/zipFileName=", string.Empty);
                }
                else if (item.StartsWith("/saveLoacation="))
                {
                    _saveLoacation = item.Replace("/saveLoacation=", string.Empty);
                }
            }
        }

        /// <summary>
        /// Back up any existing update zips and download the new update zip into the save location.
        /// </summary>
        public void Start()
        {
            _log.Info("Starting - application download process.");
            try
            {
                var backupZipFolderName = "Backups";
                // The address is _url, then a slash, then _zipFileName, so "files" and "u.zip"
                // give "files/u.zip".
                var downloadUpdateFile = string.Format("{0}/{1}", _url, _zipFileName);
                _log.Info("Download update zip from EasyAutomation website: {0}", downloadUpdateFile);
                if (!Directory.Exists(_saveLoacation))
                {
                    _log.Info("CreateDirectory: {0}", _saveLoacation);
                    Directory.CreateDirectory(_saveLoacation);
                }
                var backupLocation = Path.Combine(_saveLoacation, backupZipFolderName);
                if (!Directory.Exists(backupLocation))
                {
                    _log.Info("CreateDirectory: {0}", backupLocation);
                    Directory.CreateDirectory(backupLocation);
                }

                // Only zips directly in the save location match, not those already in Backups.
                // Each earlier download is moved aside before the new file is written under the
                // same name.
                var findZips = Directory.GetFiles(_saveLoacation, "*.zip");
                foreach (var zipFile in findZips)
                {
                    //backup location
                    var backUpFileName = Path.Combine(Path.Combine(Path.GetDirectoryName(zipFile), backupZipFolderName), Path.GetFileName(zipFile));
                    // File.Move throws when the destination exists, so an older backup with the
                    // same name is deleted first. Only the latest copy of each zip name is kept.
                    if (File.Exists(backUpFileName))
                        File.Delete(backUpFileName);
                    File.Move(zipFile, backUpFileName);
                    _log.Info("Backing update: {0} > {1}", zipFile, backUpFileName);
                    if (File.Exists(zipFile))
                        File.Delete(zipFile);
                }

                // DownloadFile blocks until the file is written to the save location under
                // _zipFileName. A failure goes to the catch below.
                using (WebClient client = new WebClient())
                {
                    _log.Info("Starting.... download: {0}", downloadUpdateFile);
                    client.DownloadFile(new Uri(downloadUpdateFile), Path.Combine(_saveLoacation, _zipFileName));
                    _log.Info("Finished.");
                    _log.Schedule("Downloaded update is ready for installation: {0}", _zipFileName);
                }
                
            }
            catch (Exception e)
            {
                // Any exception from folder setup, backup or download ends the process here and is
                // logged, not rethrown.
                _log.Error(e);
            }
            finally
            {
                _log.Info("Finished - application download process.");
            }
        }
    }
}
