/*
 * Calls the site's controllers directly, against the service on a free loopback port. The
 * constructor points the static ServiceEndPoint at that service and turns demo mode on through
 * ActionJsonController. Dispose turns demo mode off before stopping the service. Grid runs a
 * DataTables query string through the binder and GetEasySwitches and returns plain dictionaries.
 * Reads that follow writes the service doesn't wait for are polled with a pause.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Request;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Service;
using DRASANEX.Website.Controllers;
using DRASANEX.Website.DataTables;
using Xunit;

namespace DRASANEX.Website.Tests
{
    /// <summary>
    /// The site's controllers as the site joins them (base classes, DataTables binder, message client)
    /// against the service on a free loopback port, in demo mode.
    /// </summary>
    public class ControllerTests : IDisposable
    {
        private readonly EAService _service = new EAService();
        /// <summary>
        /// One controller shared by the tests; tests that need separate state make another.
        /// </summary>
        private readonly ActionJsonController _actionJson = new ActionJsonController();

        public ControllerTests()
        {
            DRASANEX.Tests.TestConfig.Apply();
            var port = DRASANEX.Tests.TestConfig.FreePort();

            _service.Start(new IPEndPoint(IPAddress.Loopback, port));
            // Static, so it must be set before any controller sends a request.
            BaseViewController.ServiceEndPoint = new MessageClientRequest { IpAddress = "127.0.0.1", Port = port };
            // The Ajax answer's data is the new demo state, which must be true.
            Assert.Equal(true, ((JsonResult)_actionJson.DemoModeAjax(false, true)).Data);
        }

        public void Dispose()
        {
            _actionJson.DemoModeAjax(false, false);
            _actionJson.Dispose();
            _service.Stop();
        }

        /// <summary>
        /// The rows of the switch grid, as JSON objects, for a DataTables query string.
        /// </summary>
        private Dictionary<string, object>[] Grid(string query)
        {
            // The query string stands in for the request values that the binder would read.
            var values = new NameValueCollectionValueProvider(HttpUtility.ParseQueryString(query), CultureInfo.InvariantCulture);
            var request = (IDataTablesRequest)new DataTablesBinder().BindModel(null, new ModelBindingContext { ValueProvider = values });
            var serializer = new JavaScriptSerializer();
            // Serializing the result and reading it back gives dictionaries keyed by the JSON
            // names, as the browser sees them.
            var response = (Dictionary<string, object>)serializer.DeserializeObject(serializer.Serialize(_actionJson.GetEasySwitches(request).Data));

            // The total counts all four demo switches, whatever the paging.
            Assert.Equal(4, response["recordsTotal"]);
            return ((object[])response["data"]).Cast<Dictionary<string, object>>().ToArray();
        }

        /// <summary>
        /// Waits a moment between reads, so that they do not crowd out the service's writes.
        /// </summary>
        private static bool Pause()
        {
            Thread.Sleep(250);
            return true;
        }

        /// <summary>
        /// The grid's IsSwitchRunning of a switch, or null when the grid fails: TurnSwitch does not wait
        /// for the service, which may still be writing the switch's file when the grid reads it.
        /// </summary>
        private bool? IsSwitchRunning(string switchIdName)
        {
            try
            {
                // One column is enough for the binder, while every row still carries SwitchIdName
                // and IsSwitchRunning.
                return (bool)Grid("draw=1&columns[0][data]=PortName").Single(r => (string)r["SwitchIdName"] == switchIdName)["IsSwitchRunning"];
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static DBTableSystemSettings Settings()
        {
            using (var maintenance = new MaintenanceController())
            {
                // The settings come from the model of the Maintenance setup view.
                return (DBTableSystemSettings)((ViewResult)maintenance.Setup()).Model;
            }
        }

        [Fact]
        public void GridReturnsTheDemoSwitchesSortedAndPaged()
        {
            // Rows are ordered by PortName descending, then NeuronID ascending; start 1 and length
            // 2 skip the first row and return the next two.
            var rows = Grid("draw=4&start=1&length=2&columns[0][data]=NeuronID&columns[1][data]=PortName"
                            + "&order[0][column]=1&order[0][dir]=desc&order[1][column]=0&order[1][dir]=asc");

            Assert.Equal(new[] { "Switch_0503B6947401_1", "Switch_0503B6947400_0" }, rows.Select(r => r["SwitchIdName"]));
        }

        [Fact]
        public void TurnSwitchChangesTheStateThatTheGridShows()
        {
            foreach (var turnOn in new[] { true, false })
            {
                // The same port is turned on and then off, and the grid must show each state in
                // turn.
                _actionJson.TurnSwitch(new TurnSwitchRequest { SwitchPortId = "Switch_0503B6947400_0", TurnSwitchOn = turnOn });

                Assert.True(SpinWait.SpinUntil(() => Pause() && IsSwitchRunning("Switch_0503B6947400_0") == turnOn, 10000));
            }
        }

        [Fact]
        public void RefreshesOfTwoRequestsTakeTurns()
        {
            // The lock field is looked up as static or instance, and GetValue ignores the instance
            // when the field is static.
            var turn = typeof(ActionJsonController).GetField("refreshSwitchDataLock", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
            using (var other = new ActionJsonController())
            {
                Task<ActionResult> refresh;
                lock (turn.GetValue(_actionJson))
                {
                    refresh = Task.Run(() => other.RefreshSwitchData(new AjaxRefreshSwitchDataRequest { SwitchId = "Switch_0503B6947401_0" }));
                    // While this test holds the lock, a refresh from another controller must not
                    // finish.
                    Assert.False(refresh.Wait(1000));
                }

                // Once the lock is released, the refresh must finish, which shows both controllers
                // share one lock.
                Assert.True(refresh.Wait(10000));
                Assert.Equal("0503B6947401", ((AjaxRefreshSwitchDataResponse)((JsonResult)refresh.Result).Data).SwitchData.NeuronID);
            }
        }

        [Fact]
        public void SetupReshowsInvalidSettingsWithTheirErrorsAndSavesValidOnes()
        {
            var settings = Settings();
            settings.Port_Max_Irrigation = "one hour";
            settings.Port_Max_Lights = "3";

            // Invalid values bring back the same view with the same model and an error for each
            // bad field.
            var reshown = (ViewResult)_actionJson.Setup(settings);

            Assert.Same(settings, reshown.Model);
            Assert.NotEmpty(_actionJson.ModelState["Port_Max_Irrigation"].Errors);
            Assert.NotEmpty(_actionJson.ModelState["Port_Max_Lights"].Errors);

            // Random.Next excludes 99, so the value is 10 to 98 and is unlikely to match what an
            // earlier run saved.
            var keepLogs = new Random().Next(10, 99).ToString();
            settings.Port_Max_Irrigation = "00 02:00:00";
            settings.Port_Max_Lights = "00 04:00:00";
            settings.PurgingOldLogFiles = keepLogs;
            // A fresh controller starts with an empty ModelState, without the errors the first
            // post left on _actionJson.
            using (var site = new ActionJsonController())
            {
                Assert.Equal("Maintenance", ((RedirectToRouteResult)site.Setup(settings)).RouteValues["controller"]);
            }

            // SettingsSave does not wait for the service either: a read during its write finds no settings.
            Assert.True(SpinWait.SpinUntil(() => Pause() && Settings()?.PurgingOldLogFiles == keepLogs, 10000));
            // The irrigation maximum must have been saved with the log setting.
            Assert.Equal("00 02:00:00", Settings().Port_Max_Irrigation);
        }
    }
}
