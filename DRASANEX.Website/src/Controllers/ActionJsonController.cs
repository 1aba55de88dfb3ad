/*
 * Serves the browser's AJAX calls for switches, schedules, groups, banned times, devices and
 * settings. Most actions copy their posted values into a request object, pass it to a
 * WebAppService method and return the result as JSON. Exceptions caught in an action go to the
 * base class's ThrowJsonError. GetEasySwitches and ScheduledTaskList answer DataTables server-side
 * requests: they filter, sort with a Dynamic LINQ string, page with Skip and Take, and shape each
 * row before returning a DataTablesResponse. A static lock makes RefreshSwitchData calls run one
 * at a time. Setup, BannedTimes and RemoveAllSchedules return views or redirects on success
 * instead of JSON.
 */
using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Validation;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Web.DTO;
using DRASANEX.Website.DataTables;

using System;
using System.Linq;
using System.Linq.Dynamic;
using System.Web.Mvc;

namespace DRASANEX.Website.Controllers
{
    public class ActionJsonController : BaseJsonController
    {
        /// <summary>
        /// Static because MVC builds a new controller for each request. A lock object on the
        /// instance would not stop two requests from running RefreshSwitchData at the same time.
        /// </summary>
        private static object refreshSwitchDataLock = new object();

        [HttpPost]
        public ActionResult ResetWebAppService()
        {
            try
            {
                // The base qualifier is needed because this action has the same parameterless
                // signature. Without it the call would bind to this method and recurse until the
                // stack overflows.
                base.ResetWebAppService();

                // AllowGet lets the JSON result serialize on GET requests too. The attribute
                // restricts this action to POST, so here it has no effect.
                return Json(new
                {
                    Data = "OK"
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                // Any failure in the base reset becomes whatever response ThrowJsonError builds,
                // instead of an unhandled exception.
                return ThrowJsonError(e);
            }
        }

        [HttpGet]
        public JsonResult GetEasySwitches([ModelBinder(typeof(DataTablesBinder))]
                                        IDataTablesRequest requestModel)
        {
            try
            {
                // DataTables sends a length of -1 to mean "all rows". Any value below 1 becomes
                // int.MaxValue, so the Take below returns every remaining row. For example, a
                // length of -1 with a start of 0 returns the whole filtered list.
                if (requestModel.Length < 1)
                {
                    requestModel.Length = int.MaxValue;
                }

                // still store items to delete
                var data = WebAppService.GetAllEasySwitches().SwitchList.Where(w => w.IsDeleted != true);

                // The global search box is a case-insensitive substring match against each
                // switch's SearchOnFields text. For example, "pump" matches "Main PUMP 2".
                // Switches marked deleted were already removed from the list above.
                if (requestModel.Search.Present)
                {
                    data = data.Where(w => w.SearchOnFields.IndexOf(requestModel.Search.Value, StringComparison.OrdinalIgnoreCase) >= 0);
                }

                var columns = requestModel.Columns.GetFilteredColumns();

                var showHidden = false;
                // A search value of "true" on the isactiveitem column turns on showHidden. The
                // hidden-item filter in the loop is then skipped, so the active view lists hidden
                // and visible running switches alike.
                var column = columns.Where(a => a.Name.Equals("isactiveitem", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                if (column != null && column.Search.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    showHidden = true;
                }

                // The column filters are applied as chained Where calls and run lazily, only when
                // the data is enumerated. Each iteration's lambda captures its own col variable,
                // so every filter keeps its own search value.
                foreach (var col in columns)
                {
                    if (!showHidden && col.Name.Equals("ishiddenitem", StringComparison.OrdinalIgnoreCase))
                    {
                        // Convert.ToBoolean parses "true" or "false" in any letter case. Any other
                        // text throws FormatException, which the catch below turns into a JSON
                        // error.
                        data = data.Where(w => w.IsHidden == Convert.ToBoolean(col.Search.Value));
                    }
                    else if ((col.Name == "isactiveitem") && (col.Search.Value.Equals("true", StringComparison.OrdinalIgnoreCase)))
                    {
                        // Only switches with run time still left pass this filter, meaning
                        // switches that are running now.
                        data = data.Where(w => w.RunTimeToGoInSeconds > 0);
                    }
                }

                // Renames two columns so the Dynamic LINQ sort names properties that exist on the
                // switch type: LastRunOn sorts by RunTimeTurnOn, and NextScheduledOn sorts by
                // NextScheduleOn. The renaming must happen before GetSortedColumnsExpression is
                // built below, or the sort string would name the original columns.
                foreach (var col in requestModel.Columns)
                {
                    if (col.Data.Equals("LastRunOn", StringComparison.OrdinalIgnoreCase))
                    {
                        col.ChangeData("RunTimeTurnOn");
                    }
                    else if (col.Data.Equals("NextScheduledOn", StringComparison.OrdinalIgnoreCase))
                    {
                        col.ChangeData("NextScheduleOn");
                    }
                }

                // The in-memory sequence becomes an IQueryable so the string-based OrderBy from
                // System.Linq.Dynamic can apply. Then Start and Length page the results. For
                // example, start 20 and length 10 give rows 21 to 30 of the sorted, filtered set.
                var all = data.AsQueryable().OrderBy(requestModel.Columns.GetSortedColumnsExpression())
                              .Skip(requestModel.Start)
                              .Take(requestModel.Length);

                // The count is taken after filtering but before paging, and it re-runs the filter
                // chain over the same list. The same number is sent below as both the total and
                // the filtered count.
                var total = data.Count();

                // Shapes each paged switch into a grid row. SwitchId joins NeuronID and PortId, so
                // neuron 5, port 3 gives "5_3" and "Switch_5_3". While RunTimeToGoInSeconds is
                // above zero, the duration, run-time and last-on fields show live run values.
                // Otherwise they fall back to the stored display text or a formatted last-on
                // value. RemainingDisplay is empty when no time remains. PortUseIsFull is true
                // only when PortUseValue is exactly 100.
                var filtered = all.Select(p => new
                {
                    SwitchId = string.Format("{0}_{1}", p.NeuronID, p.PortId),
                    SwitchIdName = string.Format("Switch_{0}_{1}", p.NeuronID, p.PortId),
                    p.NeuronIDOnSmartServer,
                    p.NeuronID,
                    p.IsSwitchRunningDisplay,
                    p.PortName,
                    p.PortZone,
                    p.PortUse,
                    p.PortUseValue,
                    p.Dimming,
                    DurationDisplay = p.RunTimeToGoInSeconds > 0 ? p.ActualDurationRunTime : p.DurationDisplay,
                    RemainingDisplay = p.Remaining.TotalSeconds > 0 ? p.RemainingDisplay : string.Empty,
                    p.PortDescription,
                    p.ESDescription,
                    p.IsSwitchRunning,
                    p.TimeOnInMicroseconds,
                    p.IntervalInMicroseconds,
                    p.RunForInSeconds,
                    p.CycleTimeOnDisplay,
                    p.CycleTimeOffDisplay,
                    p.Cycle,
                    p.RunTimeTurnOn,
                    p.RunTimeTurnOff,
                    p.RunTimeToGoInSeconds,
                    p.IsDeleted,
                    p.Pump,
                    p.PumpID,
                    p.Diverter,
                    p.DiverterID,
                    p.Purge,
                    p.PurgeID,
                    p.SwitchStatus,
                    LastOnRunForDisplay = p.RunTimeToGoInSeconds > 0 ? p.LastRunOnTime : FormatingHelper.LastOnRunForFormat(p.RunTimeTurnOnDisplay, p.ActualDuration),
                    p.DimmingPosition,
                    p.DurationSetting,
                    p.DurationSetEndTimeDisplay,
                    p.SunEventDurationDisplay,
                    p.SunEventDurationAction,
                    p.SunEventSetting,
                    PortUseIsFull = p.PortUseValue == 100,
                    p.ActualDurationCal,
                    p.CurrentDurationCal,
                    ActualDurationRunTime = p.RunTimeToGoInSeconds > 0 ? p.ActualDurationRunTime : "",
                    p.IsHidden,
                    p.Status,
                    NextScheduleOn = p.NextScheduleOnDisplay,
                    RunTimeToGoTimeSpan = p.RunTimeToGoInSeconds > 0,
                    p.GroupFunctionality,
                    p.GroupRestriction,
                    p.GroupIsEditable,
                    p.LastOnStatus
                });

                // The Draw counter is echoed back so the DataTables client can match this response
                // to its request. The row projection runs when the result is serialized.
                return Json(new DataTablesResponse(requestModel.Draw, filtered, total, total), JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult TurnSwitch(TurnSwitchRequest request)
        {
            try
            {
                // The posted request goes straight to ActivateEasySwitch, and the service result
                // is returned unchanged.
                var data = WebAppService.ActivateEasySwitch(request);

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult RefreshSwitchData(AjaxRefreshSwitchDataRequest request)
        {
            // Concurrent refresh requests queue here until the running one finishes. The lock
            // statement releases the lock on both the success return and the error return.
            lock (refreshSwitchDataLock)
            {
                try
                {
                    var data = WebAppService.RefreshDataPoints(request);
                    return Json(data, JsonRequestBehavior.AllowGet);
                }
                catch (Exception e)
                {
                    return ThrowJsonError(e);
                }
            }
        }

        [HttpPost]
        public ActionResult SaveSwitchData(SwitchDataRequest request)
        {
            try
            {
                // Saves the switch values. Before returning, it blanks the remaining-time text
                // when less than one second remains. For example, 0.4 s left gives an empty
                // RemainingDisplay. A null result from the service is returned as is.
                var data = WebAppService.UpdateSwitchData(request);

                if (data != null)
                {
                    var switchData = data.SwitchData;
                    // The cutoff here is one second, while GetEasySwitches blanks the text only
                    // when the remaining time is zero or less.
                    if (switchData.Remaining.TotalSeconds < 1)
                    {
                        switchData.RemainingDisplay = string.Empty;
                    }
                }

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult SyncServerSwitchesToLocalCache()
        {
            try
            {
                // Pulls the switch list from the server into the local cache and returns the
                // service's result. EnsureLocalCacheIsInSyncWithServerSwitches below makes the
                // same call.
                var data = WebAppService.SyncServerSwitchesToLocalCache();

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult UpdateSwitchData(SwitchDataUpdateRequest request)
        {
            try
            {
                // UpdateSwitchData, GetSwitchCurrent and GetSwitchTimeRemaining each pass their
                // request to UpdateEasySwitch. They differ only in their route names.
                var data = WebAppService.UpdateEasySwitch(request);

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult GetSwitchCurrent(SwitchDataUpdateRequest request)
        {
            try
            {
                var data = WebAppService.UpdateEasySwitch(request);

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult GetSwitchTimeRemaining(SwitchDataUpdateRequest request)
        {
            try
            {
                var data = WebAppService.UpdateEasySwitch(request);

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult IsAlive()
        {
            // use 1 minute before the session expires
            var sessionTimeOutInMilliSeconds = (Session.Timeout - 1) * 60000;

            // Returns the session timeout less one minute, in milliseconds. For example, a
            // 20-minute timeout gives (20 - 1) * 60000 = 1,140,000. A timeout of 1 minute gives 0.
            // This action has no try/catch, so its errors are not routed through ThrowJsonError.
            return Json(sessionTimeOutInMilliSeconds, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult BannedTimes()
        {
            // Returns the BannedTimes view rather than JSON.
            return View();
        }

        [HttpPost]
        public ActionResult GetControlSelections()
        {
            try
            {
                // Returns the pump and diverter options from PumpDiverter as JSON.
                var response = WebAppService.PumpDiverter();

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult SaveGridSetting(string jsonData)
        {
            try
            {
                // The grid layout arrives as a raw JSON string and is stored as is inside the
                // request. The client gets true once the save returns.
                var request = new GridSettingRequest
                {
                    JsonData = jsonData
                };

                WebAppService.SaveGridSettings(request);

                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult BackupGridSetting(string data)
        {
            try
            {
                // The backup call is given a new GridSettingRequest with no fields set.
                var request = new GridSettingRequest();

                WebAppService.BackupGridSettings(request);

                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpGet]
        public ActionResult LoadGridSetting()
        {
            try
            {
                var response = WebAppService.LoadGridSettings();

                // Only the stored JsonData string is returned. Json() wraps a string in quotes, so
                // the client receives a JSON string whose content is itself JSON.
                return Json(response.JsonData, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult KillSwitch()
        {
            try
            {
                // Shuts down every switch through the service and returns true once the call
                // returns. Failures go to ThrowJsonError.
                WebAppService.EmergencyShutDownAllSwitches();

                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult RemoveAllSchedules()
        {
            try
            {
                // On success this redirects to Index rather than returning JSON, but a failure
                // still returns the JSON error. RemoveAllTasks below calls the same service method
                // and returns true instead.
                WebAppService.RemoveAllSchedules();

                return RedirectToAction("Index");
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult SunCalculation(bool getNextDay)
        {
            try
            {
                // GetNextDay is passed through, and only the SunCals part of the response is
                // returned.
                var request = new SunRiseCalRequest();
                request.GetNextDay = getNextDay;

                var response = WebAppService.CalcalateSunriseSet(request);

                return Json(response.SunCals, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult GetActivtyLog()
        {
            // This action has no try/catch, so exceptions from ActivityLogFile are not routed
            // through ThrowJsonError.
            var request = new ActivityLogRequest();

            var response = WebAppService.ActivityLogFile(request);

            return Json(response, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult GroupList(GroupListRequest request)
        {
            // A null request is replaced with a default one, so GroupList is never handed null.
            if (request == null)
            {
                request = new GroupListRequest();
            }

            var response = WebAppService.GroupList(request);
            return Json(response, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult GroupAction(DTOGroupItem item)
        {
            // The posted group item is wrapped in a GroupNewRequest, and GroupAction decides what
            // to do with it.
            var request = new GroupNewRequest();
            request.Item = item;

            var response = WebAppService.GroupAction(request);
            return Json(response, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult GroupPortSelectionList(GroupPortSelectionRequest request)
        {
            if (request == null)
            {
                // As in GroupList, a missing request becomes a default instance before the service
                // call.
                request = new GroupPortSelectionRequest();
            }

            var response = WebAppService.GroupPortSelectionList(request);
            return Json(response, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult BandtimeList(BandtimeRequest request)
        {
            try
            {
                // Passes the banned-time request through and returns the service's answer.
                var response = WebAppService.BandtimeList(request);

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult BandtimeAction(BandtimeActionRequest request)
        {
            try
            {
                var response = WebAppService.BandtimeAction(request);

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult Setup(DBTableSystemSettings settings)
        {
            try
            {
                // Each maximum-time field is checked only when it is not blank. Every broken
                // rule's HowToFix text is added under that property's key, so the redisplayed form
                // shows the message beside the matching field.
                if (!string.IsNullOrWhiteSpace(settings.Port_Max_Irrigation))
                {
                    ValidationTimeSpan val = new ValidationTimeSpan(settings.Port_Max_Irrigation, "Irrigation");
                    val.Validate();

                    if (val.RulesBroken.HasBrokenRules)
                    {
                        foreach (var brokenrule in val.RulesBroken.BrokenRules)
                        {
                            ModelState.AddModelError("Port_Max_Irrigation", brokenrule.HowToFix);
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(settings.Port_Max_Lights))
                {
                    ValidationTimeSpan val = new ValidationTimeSpan(settings.Port_Max_Lights, "Lights");
                    val.Validate();

                    if (val.RulesBroken.HasBrokenRules)
                    {
                        foreach (var brokenrule in val.RulesBroken.BrokenRules)
                        {
                            ModelState.AddModelError("Port_Max_Lights", brokenrule.HowToFix);
                        }
                    }
                }


                // If either check failed, the form is shown again with the posted values and
                // nothing is saved.
                if (!ModelState.IsValid)
                {
                    return View(settings);
                }
                // Settings are saved only after both validations pass. The browser is then
                // redirected to the Maintenance controller's Setup page.
                var request = new SystemSettingRequest();
                request.SystemSettings = settings;
                WebAppService.SettingsSave(request);


                return RedirectToAction("Setup", "Maintenance");
            }
            catch (Exception e)
            {
                // Success returns a view or a redirect, but an exception still returns the JSON
                // error from ThrowJsonError.
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult EnsureLocalCacheIsInSyncWithServerSwitches()
        {
            try
            {
                var data = WebAppService.SyncServerSwitchesToLocalCache();

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        /// <summary>
        /// Deleting switches previously associated to scheduled test and irrigation plans should update the previous task plans.
        /// At the present time until async functions are fully support and JS is converted to TS this will be handled in the apspServices
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult SwitchMaitanance(SwitchMaintenanceRequest request)
        {
            try
            {
                // AddDeleteSwitch handles both adding and removing switches, and its result is
                // returned unchanged.
                var data = WebAppService.AddDeleteSwitch(request);

                return Json(data, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult LocalStorageAjax(LocalStorageRequest request)
        {
            try
            {
                // Returns whatever stored file data GetLocalStorageFileData finds for the request.
                var response = WebAppService.GetLocalStorageFileData(request);

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult DemoModeAjax(bool checkDemoMode, bool changeToDemoMode)
        {
            // The request is built outside the try block. Only the InDemoMode flag of the response
            // is returned.
            var request = new CheckDemoModeRequest();
            request.CheckDemoMode = checkDemoMode;
            request.ChangeToDemoMode = changeToDemoMode;
            try
            {
                var response = WebAppService.DemoModeCheck(request);

                return Json(response.InDemoMode, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }


        [HttpPost]
        public ActionResult UpdateDisplayMimicPanel(bool displayMimicPanel)
        {
            // used to remove annoying loading spinner
            var response = WebAppService.SettingsGet();

            // Reads all current settings, changes one flag and saves the whole object back, so
            // every other setting keeps its stored value. This action has no try/catch.
            var request = new SystemSettingRequest();
            request.SystemSettings = response.SystemSettings;
            request.SystemSettings.DisplayMimicPanel = displayMimicPanel;

            WebAppService.SettingsSave(request);

            return Json(string.Empty, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult UpdateDisplayCreateRemovePanel(bool displayCreateRemovePanel)
        {
            // used to remove annoying loading spinner
            var response = WebAppService.SettingsGet();

            // Same read-change-save sequence as UpdateDisplayMimicPanel, applied to the
            // create/remove panel flag.
            var request = new SystemSettingRequest();
            request.SystemSettings = response.SystemSettings;
            request.SystemSettings.DisplayCreateRemovePanel = displayCreateRemovePanel;

            WebAppService.SettingsSave(request);

            return Json(string.Empty, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult RemoveAllTasks()
        {
            try
            {
                // Same service call as RemoveAllSchedules, but it returns JSON true instead of
                // redirecting.
                WebAppService.RemoveAllSchedules();

                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult RemoveOldTasks(SchedulerRemoveOldTasksRequest request)
        {
            try
            {
                // Passes the removal criteria through and returns the service response.
                var response = WebAppService.RemoveOldSchedules(request);

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult NeuonidList()
        {
            // Returns the neuron selection list without a try/catch.
            var data = WebAppService.NeuronSelectionList();

            return Json(data, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult ScheduleSaveNew(DTOScheduleNew item)
        {
            try
            {
                var request = new ScheduleNewRequest();
                request.dtoScheduleNew = item;
                // The demo-mode override comes from the application settings, not from the client.
                request.OverrideDemoMode = Properties.Settings.Default.OverRideDemoMode;

                var response = WebAppService.ScheduleSave(request);

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult PortSelectionList(PortSelectionRequest request)
        {
            try
            {
                var response = WebAppService.SchedulePortSelectionList(request);

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult PortSelectionAction(PortSelectionActionRequest request)
        {
            try
            {
                // A SaveSingle action is turned into a ScheduleNewRequest that carries the
                // existing ScheduleTaskId and is sent to UpdateSchedule. The result is then mapped
                // to PortSelectionActionResponse: Saved becomes ActionCompleted, the action name
                // in lower case ("savesingle") becomes ActionUndertaken, and any errors are
                // copied. Every other action goes to SchedulePortAction unchanged.
                if (request.Action == PortSelectionActionType.SaveSingle)
                {
                    var requestNew = new ScheduleNewRequest();
                    requestNew.dtoScheduleNew = request.SaveData;
                    requestNew.OverrideDemoMode = Properties.Settings.Default.OverRideDemoMode;
                    requestNew.ScheduleTaskId = request.ScheduleTaskId;

                    var responseNew = WebAppService.UpdateSchedule(requestNew);

                    var response = new PortSelectionActionResponse();
                    response.ActionCompleted = responseNew.Saved;
                    response.ActionUndertaken = request.Action.ToString().ToLower();
                    if (responseNew.HasErrors)
                    {
                        response.Errors.AddRange(responseNew.Errors);
                    }

                    return Json(response, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    var response = WebAppService.SchedulePortAction(request);

                    return Json(response, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult PortSelectionByDate(PortSelectionByDateRequest request)
        {
            try
            {
                // Returns the port selections that SchedulePortSelectionByDate finds for the
                // request.
                var response = WebAppService.SchedulePortSelectionByDate(request);

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult UpdateSystemFirmware()
        {
            try
            {
                // Starts the firmware update through the service and returns true once the call
                // returns.
                WebAppService.DeviceFirmwareUpdate();

                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult GetAllDeviceSwitches()
        {
            try
            {
                var items = WebAppService.GetAllEasySwitches();

                var response = new SwitchDataGetResponse();

                // Keeps only switches whose GroupFunctionality is exactly "NotSet". The comparison
                // is case-sensitive. DeviceRemoveGetSwitchData below applies the same filter.
                response.SwitchList = items.SwitchList.Where(w => w.GroupFunctionality == "NotSet")
                                                    .ToList();

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult GetAllExistingDevices()
        {
            try
            {
                // Returns the service's device list unchanged.
                var items = WebAppService.SystemDeviceList();

                return Json(items, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult DeviceRemoveGetSwitchData()
        {
            try
            {
                var items = WebAppService.GetAllEasySwitches();

                var response = new SwitchDataGetResponse();

                response.SwitchList = items.SwitchList.Where(w => w.GroupFunctionality == "NotSet")
                                                    .ToList();

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult StartDeviceDiscovery()
        {
            try
            {
                // Starts device discovery through the service and returns true once the call
                // returns.
                WebAppService.DeviceStartDiscovery();

                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult FirmwareAvailable()
        {
            try
            {
                // Returns the service's firmware-availability result as is.
                var response = WebAppService.FirmwareAvailable();
                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpPost]
        public ActionResult CheckNextOnAllSchedules(ScheduleCheckOnsRequest request)
        {
            try
            {
                // A missing request becomes a default ScheduleCheckOnsRequest before
                // ScheduleCheckOns is called.
                if (request == null)
                {
                    request = new ScheduleCheckOnsRequest();
                }

                var response = WebAppService.ScheduleCheckOns(request);

                return Json(response, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }

        [HttpGet]
        public ActionResult ScheduledTaskList([ModelBinder(typeof(DataTablesBinder))] IDataTablesRequest requestModel)
        {
            try
            {
                // As in GetEasySwitches, a length below 1 means all rows.
                if (requestModel.Length < 1)
                {
                    requestModel.Length = int.MaxValue;
                }

                // The service is asked for the full task list with a default request. Global and
                // column searches are not applied here, only sorting and paging.
                var listRequest = new ScheduledTaskRequest();
                var response = WebAppService.ScheduledTaskList(listRequest);

                // Sorts by the DataTables sort expression, then skips Start rows and takes Length
                // rows.
                var all = response.TaskScheduleList.AsQueryable().OrderBy(requestModel.Columns.GetSortedColumnsExpression())
                              .Skip(requestModel.Start)
                              .Take(requestModel.Length);

                // When a task has no PortDescription, a label is built from the neuron id and the
                // port name. For example, neuron "N1" and port "3" give "N1 Port 3". Without task
                // data the neuron part is empty, giving " Port 3". Entered becomes "Task_"
                // followed by the task id. The three run dates are converted through
                // DateTimeHelper.GetDateTime.
                var filtered = all.Select(tdr => new
                {
                    tdr.scheduleTaskIDInCaps,
                    Entered = string.Format("Task_{0}", tdr.scheduleTaskIDInCaps),
                    PortDescription = string.IsNullOrWhiteSpace(tdr.PortDescription) ? string.Format("{0} Port {1}", tdr.HasScheduleTaskData ? tdr.ScheduleTaskData.NeuronId : "", tdr.PortName) : tdr.PortDescription,
                    tdr.TaskNameOnSchedule,
                    Created = tdr.Created.ToString(),
                    Status = tdr.Status,
                    TriggerDetails = tdr.TriggerDetails,
                    LastRunTime = DateTimeHelper.GetDateTime(tdr.LastRunTime),
                    NextRunTime = DateTimeHelper.GetDateTime(tdr.NextRunTime),
                    NextScheduleRunDate = DateTimeHelper.GetDateTime(tdr.NextScheduleRunDate)
                });

                // The full list count is sent as both the total and the filtered count, because no
                // filtering happens in this action.
                return Json(new DataTablesResponse(requestModel.Draw, filtered, response.TaskScheduleList.Count(), response.TaskScheduleList.Count()), JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return ThrowJsonError(e);
            }
        }
    }
}
