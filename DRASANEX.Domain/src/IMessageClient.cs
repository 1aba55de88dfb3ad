/*
 * Client-side contract with one member per server operation. Most members take a typed request
 * object and return a matching typed response. Connection control, the grid-setting writes, the
 * settings save and several device and schedule commands return nothing to the caller. Connecting
 * and disconnecting are separate members that the caller invokes directly.
 */
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.Domain
{
    public interface IMessageClient
    {
        void ConnectToServer();
        void DisconnectFromServer();

        /// <summary>
        /// CommandLine returns only a BaseResponse, not a response type specific to the operation.
        /// </summary>
        BaseResponse CommandLine(CommandLineArgRequest request);

        SwitchDataGetResponse GetAllEasySwitches();

        SunRiseCalResponse CalcalateSunriseSet(SunRiseCalRequest request);

        AppUpdateResponse AppUpdateInformation();

        AppUpdateResponse AppUpdateCheck(AppUpdateCheckRequest request);

        GroupListResponse GroupList(GroupListRequest request);

        GroupNewResponse GroupAction(GroupNewRequest request);

        GroupPortSelectionResponse GroupPortSelectionList(GroupPortSelectionRequest request);

        TurnSwitchResponse ActivateEasySwitch(TurnSwitchRequest request);

        AjaxRefreshSwitchDataResponse RefreshDataPoints(AjaxRefreshSwitchDataRequest request);

        SwitchDataResponse UpdateSwitchData(SwitchDataRequest request);

        BaseResponse SyncServerSwitchesToLocalCache();

        SwitchDataUpdateResponse UpdateEasySwitch(SwitchDataUpdateRequest request);

        PumpDiverterResponse PumpDiverter();

        /// <summary>
        /// Save and backup take the same GridSettingRequest, and only LoadGridSettings returns
        /// data.
        /// </summary>
        void SaveGridSettings(GridSettingRequest request);
        void BackupGridSettings(GridSettingRequest request);

        GridSettingResponse LoadGridSettings();

        void EmergencyShutDownAllSwitches();

        void RemoveAllSchedules();

        ActivityLogResponse ActivityLogFile(ActivityLogRequest request);

        SystemSettingResponse SettingsGet();
        void SettingsSave(SystemSettingRequest request);
        SwitchMaintenanceResponse AddDeleteSwitch(SwitchMaintenanceRequest request);

        LocalStorageResponse GetLocalStorageFileData(LocalStorageRequest request);

        SchedulerRemoveOldTasksResponse RemoveOldSchedules(SchedulerRemoveOldTasksRequest request);

        BandtimeResponse BandtimeList(BandtimeRequest request);

        BandtimeActionResponse BandtimeAction(BandtimeActionRequest request);

        SelectionListResponse NeuronSelectionList();

        /// <summary>
        /// ScheduleSave and UpdateSchedule share ScheduleNewRequest and ScheduleNewResponse, so the
        /// member called, not the request type, separates a new schedule from an update.
        /// </summary>
        ScheduleNewResponse ScheduleSave(ScheduleNewRequest request);

        PortSelectionResponse SchedulePortSelectionList(PortSelectionRequest request);

        ScheduleNewResponse UpdateSchedule(ScheduleNewRequest request);

        PortSelectionActionResponse SchedulePortAction(PortSelectionActionRequest request);

        PortSelectionByDateResponse SchedulePortSelectionByDate(PortSelectionByDateRequest request);

        CheckDemoModeResponse DemoModeCheck(CheckDemoModeRequest request);

        /// <summary>
        /// The device commands here take no arguments and return nothing, so no result comes back
        /// through these calls.
        /// </summary>
        void DeviceFirmwareUpdate();

        void DeviceReloadFromFiles();

        DeviceExistingResponse SystemDeviceList();

        void DeviceStartDiscovery();

        FirmwareAvailableResponse FirmwareAvailable();


        ScheduleCheckOnsResponse ScheduleCheckOns(ScheduleCheckOnsRequest request);

        ScheduledTaskResponse ScheduledTaskList(ScheduledTaskRequest request);
    }
}
