/*
 * Serializable operation codes running from NotSet at 0 up to BackupGridSettings at 45. Each
 * member is given an explicit value with none skipped, so a member keeps its number wherever it is
 * written in the list.
 */
using System;

namespace DRASANEX.Domain.Message
{
    [Serializable]
    public enum EAAppMethodType
    {
        NotSet = 0,
        GetAllEasySwitches = 1,        
        CalcalateSunriseSet = 2,
        DownloadUpdate = 3,
        AppUpdateInformation = 4,
        AppUpdateCheck = 5,
        GroupList = 6,
        GroupSave = 7,
        GroupUpdate = 8,
        GroupDelete = 9,
        GroupPortSelectionList = 10,

        ActivateEasySwitch = 11,

        RefreshSwitchData = 12,
        UpdateSwitchData = 13,
        SyncServerSwitchesToLocalCache = 14,       

        UpdateEasySwitch = 15,

        PumpDiverter = 16,

        SaveGridSettings = 17,

        LoadGridSettings = 18,

        EmergencyShutDownAllSwitches = 19,

        RemoveAllSchedules = 20,

        ActivityLogFile = 21,

        SystemSettingGet = 22,
        SystemSettingSave = 23,

        AddDeleteSwitch = 24,

        GetLocalStorageFileData = 25,
        RemoveOldSchedules =26,

        BandtimeList = 27,
        BandtimeAction = 28,

        NeuronSelectionList = 29,

        ScheduleSave = 30,
        SchedulePortSelectionList = 31,

        UpdateSchedule = 32,
        SchedulePortAction =33,
        SchedulePortSelectionByDate = 34,

        CheckDemoMode = 35,

        DeviceFirmwareUpdate = 36,

        DeviceReloadFromFiles = 37,

        DeviceSystemList = 38,

        DeviceRemoval = 39,
        DeviceInstallation = 40,
        DeviceDiscovery = 41,

        FirmwareAvailable = 42,

        ScheduleCheckAllOns = 43,

        ScheduleTaskList = 44,
        /// <summary>
        /// BackupGridSettings is 45, apart from SaveGridSettings at 17 and LoadGridSettings at 18.
        /// A new member takes the next free number, 46, so existing values are not shifted.
        /// </summary>
        BackupGridSettings = 45,
    }
}
