/*
 * Feeds the mimic panel with JSON. All switches come from WebAppService, are sorted by NeuronID
 * and are projected into flat rows for a client table. The session is read-only, so requests
 * aren't serialized on the session lock, and output caching is off, so each poll gets current
 * state.
 */
using System;
using System.Linq;
using System.Linq.Dynamic;
using System.Web.Mvc;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Website.DataTables;

using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Website.Controllers
{
    [SessionState(System.Web.SessionState.SessionStateBehavior.ReadOnly)]
    [OutputCache(NoStore = true, Duration = 0, VaryByParam = "*")]
    public class SearchController : BaseJsonController
    {
        #region mimic

        [HttpPost]
        public ActionResult MimicPanelSwitchData()
        {
            try
            {
                var dtoResponse = WebAppService.GetAllEasySwitches();

                // DT_RowId joins NeuronID and PortId, so neuron 12, port 3 gives "12_3", a
                // per-port row id. IsSwitchRunning carries the display form, while the raw flag
                // goes as IsSwitchRunningCalc. An empty group name becomes "Switch Group", and
                // RunScheduleHrsMins reads "turn-on display (actual duration)".
                var datasource = dtoResponse.SwitchList.OrderBy(o => o.NeuronID).Select(p =>
               new
               {
                   DT_RowId = string.Format("{0}_{1}", p.NeuronID, p.PortId),
                   p.NeuronIDOnSmartServer,
                   p.NeuronID,
                   p.PortId,
                   IsSwitchRunning = p.IsSwitchRunningDisplay,
                   p.PortName,
                   p.PortZone,
                   p.PortUse,
                   p.PortUseValue,
                   p.Dimming,
                   p.DurationDisplay,
                   p.RemainingDisplay,
                   p.PortDescription,
                   p.ESDescription,
                   IsSwitchRunningCalc = p.IsSwitchRunning,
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
                   MimicGroupName = string.IsNullOrEmpty(p.MimicGroupName) ? "Switch Group" : p.MimicGroupName,
                   p.LastOnStatus,
                   p.IsHidden,
                   p.CurrentDurationCal,
                   RunScheduleHrsMins = p.RunTimeTurnOnDisplay + " (" + p.ActualDuration + ")",
                   p.NextScheduleOnDisplay,
                   p.Pump,
                   p.Diverter
               }
                );

                // AllowGet is set here even though the action only accepts POST.
                return Json(datasource, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exception)
            {
                // Any failure, including one from the service call, is returned through
                // ThrowJsonError instead of an HTML error page.
                return ThrowJsonError(exception);
            }
        }
        #endregion

    }
}
