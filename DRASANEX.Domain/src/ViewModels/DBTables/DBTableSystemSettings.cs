/*
 * Holds system-wide settings: a location kept as one "latitude, longitude" string, maximum port
 * run times, display flags, band times, update records, purge periods and an interface name. The
 * constructor only creates an empty BandTimeList; FactoryDefaults must be called separately to
 * fill the other defaults.
 */
using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.DBTables;


namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableSystemSettings
    {
        public DBTableSystemSettings()
        {
            BandTimeList = new List<DBTableBandTime>();
        }

        /// <summary>
        /// Leaves AddressEntered, Schedule_AllPorts_Days, the AppUpdate fields and BandTimeList
        /// untouched.
        /// </summary>
        public void FactoryDefaults()
        {
            LatituedLongitude = "-33.8694654, 151.2100445";

            Port_Max_Irrigation = "00 01:00:00";
            Port_Max_Lights = "00 03:00:00";

            InDemoMode = false;
            DisplayMimicPanel = false;
            DisplayCreateRemovePanel = false;

            PurgingOldLogFiles = "14";
            PurgingOldSchedules = "7";
            
            LonInterface = "LON1";
        }

       
        public string LatituedLongitude { get; set; }
        public string AddressEntered { get; set; }

        public string Port_Max_Irrigation { get; set; }
        public string Port_Max_Lights { get; set; }

        public int Schedule_AllPorts_Days { get; set; }

        public bool InDemoMode { get; set; }
        public bool DisplayMimicPanel { get; set; }
        public bool DisplayCreateRemovePanel { get; set; }
        
        /// <summary>
        /// Returns the text before the first comma, untrimmed, so "10.5, 20.25" gives "10.5".
        /// Without a valid location, the fixed fallback matching FactoryDefaults is returned.
        /// </summary>
        public string Latitued
        {
            get
            {
                if (!HasLatituedLonitude)
                    return "-33.8694654";
                else
                    return LatituedLongitude.Split(',')[0];
            }
        }

        /// <summary>
        /// Returns the text between the first and second comma, untrimmed, so "10.5, 20.25" gives "
        /// 20.25" with a leading space. HasLatituedLonitude guarantees a comma, so index 1 always
        /// exists.
        /// </summary>
        public string Longituded
        {
            get
            {
                if (!HasLatituedLonitude)
                    return "151.2100445";
                else
                    return LatituedLongitude.Split(',')[1]; 
            }
        }

        /// <summary>
        /// Needs a comma at index 1 or later: a missing comma or one at the start fails, but "-33,"
        /// passes and gives an empty longitude.
        /// </summary>
        public bool HasLatituedLonitude
        {
            get
            {
                if (string.IsNullOrWhiteSpace(LatituedLongitude))
                    return false;
                if (LatituedLongitude.IndexOf(',') < 1)
                    return false;
                return true;
            }            
        }
        public List<DBTableBandTime> BandTimeList { get; set; }
        /// <summary>
        /// Needs BandTimeList to be non-null; the constructor supplies an empty list.
        /// </summary>
        public bool HasBandTimeList
        {
            get
            {
                return BandTimeList.Count > 0;
            }
        }


        public string AppUpdateLastApplied { get; set; }
        public string AppUpdateLastVersion { get; set; }
        public string AppUpdateLastCheckedOn { get; set; }
        public bool AppUpdateNewVersionAvailable { get; set; }
        public string AppUpdateNewVersionNumber { get; set; }
        public string AppUpdateNewFileName { get; set; }
        public string PurgingOldLogFiles { get; set; }

        public string PurgingOldSchedules { get; set; }

        public string LonInterface { get; set; }
    }
}
