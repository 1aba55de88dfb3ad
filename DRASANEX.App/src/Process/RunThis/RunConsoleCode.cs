/*
 * Handles the console request: it checks the request type, routes special command-line switches to
 * one-off jobs, and otherwise hands the arguments to the console application after setting the
 * sunrise/sunset request to today. Most jobs that start with a switch are OpenLNS hardware tests.
 * They open their own server and network, register devices, and retry registration up to three
 * times. They then write test settings to switch ports or sensors, and sensors are polled until
 * Ctrl+C. Failures from the normal path and from the XIF and re-add jobs become errors or warnings
 * on the response. The test routines only log their failures.
 */
namespace DRASANEX.App.Process.RunThis
{
    using DRASANEX.App.Manager;
    using DRASANEX.App.Services;
    using DRASANEX.App.Website;
    using DRASANEX.CrossCutter.Logging;
    using DRASANEX.CrossCutter.Rules;
    using DRASANEX.Data;
    using DRASANEX.Data.OpenLNS;
    using DRASANEX.Domain;
    using DRASANEX.Domain.Factories;
    using DRASANEX.Domain.Message;
    using DRASANEX.Domain.Properties;
    using DRASANEX.Domain.ViewModels;
    using DRASANEX.Domain.ViewModels.DBTables;
    using DRASANEX.Domain.ViewModels.Enums;
    using DRASANEX.Domain.ViewModels.OpenLNS;
    using DRASANEX.Domain.ViewModels.Request;
    using DRASANEX.Domain.ViewModels.Response;
    using DRASANEX.Domain.ViewModels.Web.DTO;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using DRASANEX.CrossCutter.Exceptions;

    /// <summary>
    /// Runs the console path of the application, using the website and console application objects
    /// passed to the base constructor. The switch, sensor and long-test routines each create and
    /// close their own OpenLNS server and network. The only state shared between calls is the
    /// keepLooping flag.
    /// </summary>
    public class RunConsoleCode : RunThisBase
    {
        /// <inheritdoc />
        public RunConsoleCode(EAWebsiteApplication eaWebsiteApp, EAConsoleApplication eaConsoleApp)
       : base(eaWebsiteApp, eaConsoleApp)
        {
        }

        /// <summary>
        /// Stops the sensor reading loop in activeTestingSensor. It starts true and only the Ctrl+C
        /// handler sets it to false. It is never set back to true, so after one Ctrl+C any later
        /// reading loop on this instance runs its body once and then exits.
        /// </summary>
        private bool keepLooping = true;

        /// <summary>
        /// Executes this.
        /// </summary>
        public override void ExecuteThis(MessageRequest messageRequest, MessageResponse messageResponse)
        {
            _log.Debug("Starting - EAConsoleAppMethod.");
            BaseResponse response = messageResponse.Response;

            CommandLineArgRequest request;

            // A type test followed by a cast. A request of any other type, or a null request,
            // takes the else branch.
            if (messageRequest.Request is CommandLineArgRequest)
            {
                request = (CommandLineArgRequest)messageRequest.Request;
            }
            else
            {
                // Returns before the try block, so neither "Console completed" line in the finally
                // block is logged for a wrong request type.
                messageResponse.Response.AddError("Wrong message type supplied - expecting 'ComandLineArgRequest' object.");
                return;
            }

            try
            {
                string[] args = request.ArgumentsPassed;
                // Joins the arguments with single spaces so that preChecks can match switches as
                // text. For example, { "/runSwitchTest", "/register", "A,B" } becomes
                // "/runSwitchTest /register A,B".
                string argAll = string.Join(" ", args);

                _log.Info("Console starting: args = {0}", argAll);
                _log.Schedule("Console activated.");
                _log.Schedule("Arguments passed: {0}", argAll);

                // When a special switch has been handled, processing stops here. The finally block
                // still logs completion. Exceptions that a handler lets escape fall into the catch
                // blocks below.
                if (preChecks(argAll, args))
                {
                    return;
                }

                _log.Debug("BEFORE >> SunRiseSetRequest.ToString(): {0}", _eaConsoleApp.Repository.SunRiseSetRequest.ToString());
                _log.Debug("_eaConsoleApp.Repository.SunRiseSetRequest.SetActivationToDay()");
                // Sets the sunrise/sunset request's activation to the current day before Process
                // runs. The debug lines before and after record its state on both sides of the
                // change.
                _eaConsoleApp.Repository.SunRiseSetRequest.SetActivationToDay();
                _log.Debug("AFTER >> SunRiseSetRequest.ToString(): {0}", _eaConsoleApp.Repository.SunRiseSetRequest.ToString());

                // The normal console run. It is reached only when no special switch matched in
                // preChecks.
                _eaConsoleApp.Process(args);
                _log.Debug("SunRiseSetRequest.ToString(): {0}", _eaConsoleApp.Repository.SunRiseSetRequest.ToString());
            }
            catch (EABrokenRuleException erbex)
            {
                // If the message does not already contain the exception type name, the message is
                // shown to the caller as it stands. Otherwise a generic line is added, and the
                // individual rules below carry the detail.
                if (!erbex.Message.Contains("EABrokenRuleException"))
                {
                    response.AddError("Processing error occurred: {0}", erbex.Message);
                }
                else
                {
                    response.AddError("Error occurred when processing the commandline, see below for details.");
                }

                // Each broken rule becomes one warning, both in the log and on the response, in
                // the form "Reason: x | HowToFix: y | Rule: z". Rules are added in the order the
                // collection gives them.
                if (erbex.RulesBroken.HasBrokenRules)
                {
                    foreach (BrokenRule br in erbex.RulesBroken.BrokenRules)
                    {
                        string message = string.Format("Reason: {0} | HowToFix: {1} | Rule: {2}", br.Reason, br.HowToFix, br.RuleBroken);
                        _log.Warn(message);
                        response.AddWarning(message);
                    }
                }
            }
            catch (SmartServerException sex)
            {
                // For server errors the response gets two error lines: a fixed heading and then
                // the exception message.
                _log.Error(sex.Message);
                response.AddError("Server error occurred...");
                response.AddError(sex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception writes a failure line to the schedule log and adds the
                // heading and the message as two errors.
                _log.Schedule("FAILURE - see 'ConsoleLogging.txt' for details.");
                _log.Error(ex.Message);
                response.AddError("Major processing error occurred...");
                response.AddError(ex.Message);
            }
            finally
            {
                // Runs on every path inside the try, including the early return after a special
                // switch, so every handled switch also logs completion.
                _log.Schedule("Console completed.");
                _log.Info("Console completed.");
            }
        }

        /// <summary>
        /// Pres the checks.
        /// </summary>
        /// <param name="flatArgs">The flat arguments.</param>
        /// <param name="args">The arguments.</param>
        private bool preChecks(string flatArgs, string[] args)
        {
            // Switches are tested in a fixed order and the first match wins. This first test looks
            // for the text anywhere in the joined arguments. The tests below use StartsWith, so
            // their switch must be the first argument and must match case exactly.
            if (flatArgs.Contains("convertdatafile_v1tov2"))
            {
                convertdatafileV1toV2();
                return true;
            }

            // The whole argument array, including the switch itself, is passed on to the download
            // handler.
            if (flatArgs.StartsWith("/downloadupdate"))
            {
                downloadUpdate(args);
                return true;
            }

            if (flatArgs.StartsWith("/runSwitchTest"))
            {
                // Only an OpenLnsServerRepository is disconnected. Any other server repository
                // type is left as it is. This happens before the test creates its own
                // OpenLnsServer.
                if (this._eaConsoleApp.Repository.OpenLnsServer is OpenLnsServerRepository)
                {
                    var openLnsServerRepo = (OpenLnsServerRepository)this._eaConsoleApp.Repository.OpenLnsServer;

                    if (openLnsServerRepo.Connected())
                    {
                        openLnsServerRepo.Disconnect(false);
                    }
                }

                // Test scenario rerun.
                if (args.Length > 1)
                {
                    // Sub-switches are checked in this order, so "/reruntest" wins over
                    // "/runlongtest" and "/register" when more than one is present. If there are
                    // extra arguments but none of these match, no test runs and the method still
                    // returns true.
                    if (flatArgs.Contains("/reruntest"))
                    {
                        rerunSwitchTestOpenLns();
                    }
                    else if (flatArgs.Contains("/runlongtest"))
                    {
                        rerunLongSwitchTestOpenLns();
                    }
                    else if (flatArgs.Contains("/register"))
                    {
                        // The neuron ID list is always the last argument and is comma-separated.
                        // For example, "/runSwitchTest /register 0503F9A1B000,0503F9600E00" gives
                        // an array of two IDs.
                        string neuronList = args[args.Length - 1];

                        string[] registerSwitches = neuronList.Split(new char[] { ',' });

                        if (registerSwitches.Length < 1)
                        {
                            throw new Exception("Check that neuronId's are present after: /register 0503F9A1B000,0503F9600E00,0503F9600100");
                        }

                        // Registers and tests only the given IDs instead of discovering devices on
                        // the network.
                        runSwitchTestOpenLns(registerSwitches);
                    }
                }
                else
                {
                    // New install scenario
                    runSwitchTestOpenLns();
                }

                // Returns true on every /runSwitchTest path, so ExecuteThis never continues to the
                // normal console run after this switch.
                return true;
            }

            // Repository-based XIF upgrade. An exception from it reaches the catch blocks in
            // ExecuteThis. The repository is disposed in any case.
            if (flatArgs.StartsWith("/upgradexif"))
            {
                upgradeXif();
                return true;
            }

            // Re-adds every switch through the repository. Its error and dispose behaviour matches
            // the XIF upgrade.
            if (flatArgs.StartsWith("/readdAllSwitches"))
            {
                readdAllSwitches();
                return true;
            }

            if (flatArgs.StartsWith("/runSensorTest"))
            {
                // Same repository disconnect as for the switch test, done before the sensor test
                // opens its own server.
                if (this._eaConsoleApp.Repository.OpenLnsServer is OpenLnsServerRepository)
                {
                    var openLnsServerRepo = (OpenLnsServerRepository)this._eaConsoleApp.Repository.OpenLnsServer;

                    if (openLnsServerRepo.Connected())
                    {
                        openLnsServerRepo.Disconnect(false);
                    }
                }

                // Test scenario rerun.
                if (args.Length > 1)
                {
                    // The sensor branch has no long-test option. An extra argument that is neither
                    // "/reruntest" nor "/register" runs nothing.
                    if (flatArgs.Contains("/reruntest"))
                    {
                        rerunSensorTestOpenLns();
                    }
                    else if (flatArgs.Contains("/register"))
                    {
                        string neuronList = args[args.Length - 1];

                        string[] registerSwitches = neuronList.Split(new char[] { ',' });

                        if (registerSwitches.Length < 1)
                        {
                            throw new Exception("Check that neuronId's are present after: /register 0503F9A1B000,0503F9600E00,0503F9600100");
                        }

                        // Uses the shared add routine with the sensor flag set. This path only
                        // registers the devices and retries. It writes no sensor test settings.
                        addSwitchListToOpenLns(registerSwitches, true);
                    }
                }
                else
                {
                    // New install scenario
                    runSensorTestOpenLns();
                }

                return true;
            }

            // Checked last. "/runSwitchTest" and "/runSensorTest" do not start with "/runTest", so
            // they never reach this branch.
            if (flatArgs.StartsWith("/runTest"))
            {
                runTest();
                return true;
            }

            // No special switch matched, so ExecuteThis goes on to the normal console run.
            return false;
        }


        /// <summary>
        /// Loads every switch row from the website application and filters it in memory by status
        /// and one NeuronID. It then logs a fixed line.
        /// </summary>
        private void runTest()
        {
            // ToList materialises all rows at once, so the filter below runs over an in-memory
            // list.
            List<DTODataTableRow_EasySwitch> allSwitchList = this._eaWebsiteApp.GetAllEasySwitches().ToList();

            IEnumerable<DTODataTableRow_EasySwitch> find = allSwitchList.Where(w => w.Status.Equals("active")
                                                                             && w.NeuronID.Equals("0503B6947400"));

            _log.Info("Test Schedule result: ");
        }

        /// <summary>
        /// Convertdatafiles the v1 tov2.
        /// </summary>
        private void convertdatafileV1toV2()
        {
            // Runs the data file conversion synchronously. Its exceptions are not caught here and
            // reach the catch blocks in ExecuteThis.
            _log.Info("Running special process to convert data files to new structure - starting: convertdatafile_v1tov2.");
            AppFileConversion appFileConversion = new AppFileConversion();
            appFileConversion.RunConversionV1toV2();
            _log.Info("process run and completed: convertdatafile_v1tov2.");
        }

        /// <summary>
        /// Downloads the update.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void downloadUpdate(string[] args)
        {
            // Reads the update location and URL from the application settings.
            string location = Settings.Default.AppUpdateDownLoadLocation;
            string downloadUrl = Settings.Default.AppUpdateURL;

            // Called on the website application before the download service starts.
            _eaWebsiteApp.AppUpdateZipFileName();

            // The download service gets the raw argument array, so any options after
            // "/downloadupdate" go to it unchanged.
            AppDownloadService appDownloadService = new AppDownloadService(args);
            appDownloadService.Start();
        }

        /// <summary>
        /// Runs the switch test.
        /// </summary>
        private void runSwitchTestOpenLns()
        {
            // New-install switch test. It wipes the network, discovers uninstalled devices and
            // keeps only those whose program ID has one of two accepted prefixes. After a console
            // confirmation it registers them, retries missing ones and runs a 12V then 24V pass on
            // both ports. Errors are only logged, and the finally block always closes the network,
            // if one was created, and then the server.
            OpenLnsServer openLnsServer = new OpenLnsServer();
            OpenLnsNetwork openLnsNetwork = null;

            try
            {
                OpenLnsSettings openLnsSettings = new OpenLnsSettings();
                // Test defaults are applied first and the firmware reload flag is then turned off,
                // so the order of these two calls decides the final settings.
                openLnsSettings.ResetUnitTestDefaults();
                openLnsSettings.ChangeReloadFirmware(false);

                // The order is Create, Open, then NetworkCreate. The network object comes from the
                // opened server and is used for every device read and write below.
                openLnsServer.Create();
                openLnsServer.Open();

                openLnsNetwork = openLnsServer.NetworkCreate(openLnsSettings);

                openLnsNetwork.Init();

                // Flush the system so we can add in the right items to the nueral network (apparently even if the stuff is in there, OpenLNS doesn't mind, but I do.)
                openLnsNetwork.Remove();
                // Init runs a second time because Remove has just been called. The network is then
                // opened as the active system for discovery.
                openLnsNetwork.Init();
                openLnsNetwork.ActiveSystemOpen();

                _log.Info("Running 'Discover Divices' to find existing devices on the powerline, extracting NeuronID/ProgramID.");
                // Discovery is started, and the device lists are read only after a fixed 10-second
                // pause.
                openLnsNetwork.DiscoverDevicesExisting();
                System.Threading.Thread.Sleep(10000);

                // Only uninstalled devices as we are testing/building 'NEW' devices
                List<OpenLnsDevice> deviceFoundListUninstalled = openLnsServer.DiscoveredDeviceUninstalledList();
                _log.Info("Devices Uninstalled count: {0}", deviceFoundListUninstalled.Count);

                // With no uninstalled devices, the method returns from inside the try. The finally
                // block still closes the network and the server.
                if (deviceFoundListUninstalled.Count < 1)
                {
                    _log.Info("No data found.  Check if USB is connect, Power is on the nework, Devices are attached.");
                    return;
                }

                // Installed devices, counted for information only.
                List<OpenLnsDevice> deviceFoundListInstalled = openLnsServer.DiscoveredDeviceInstalledList();
                _log.Info("Devices Installed count: {0}", deviceFoundListInstalled.Count);

                int totalDevicesFound = deviceFoundListUninstalled.Count;
                _log.Info("Total Devices found: {0}", totalDevicesFound);

                List<DBTableEasySwitch> dbSwitchList = new List<DBTableEasySwitch>();
                DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();

                // Uninstalled onlt testing, because we are building it NEW.
                OpenLnsItemRegisterCollection register = new OpenLnsItemRegisterCollection();
                // Register the new devices
                foreach (OpenLnsDevice device in deviceFoundListUninstalled)
                {
                    // Despite its name, keepGoing ends up false for a device that is accepted. A
                    // program ID that starts with either prefix clears it, and any other ID leaves
                    // it true, so that device is logged as an error and skipped.
                    string programId = device.ProgrammId.Trim();
                    bool keepGoing = true;

                    if (programId.StartsWith("000000000000"))
                    {
                        keepGoing = false;
                    }

                    if (keepGoing && programId.StartsWith("9FFFFA220006")) 
                    {
                        keepGoing = false;
                    }

                    if (keepGoing)
                    {
                        _log.Error("Device found by discovery by programmID was not new or by ObnoNia. Device skipped - NeuronID: {0}, ProgramID: {1}", device.NeuronId, device.ProgrammId);
                        continue;
                    }

                    _log.Info("Building switch data for NeuronID: {0}, ProgramID: {1} (Current)", device.NeuronId, device.ProgrammId);

                    // FactoryDefault runs after NeuronID is set and before Description, so the
                    // description written next replaces any value the factory set. Both ports are
                    // then given test defaults.
                    DBTableEasySwitch dbSwitch = new DBTableEasySwitch();
                    dbSwitch.NeuronID = device.NeuronId;
                    factory.FactoryDefault(dbSwitch);
                    dbSwitch.Description = string.Format("Test device: {0} ProgamID: {1} (before testing)", device.NeuronId, device.ProgrammId);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortA);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortB);

                    dbSwitchList.Add(dbSwitch);

                    // The register holds the accepted devices' neuron and program IDs.
                    // dbSwitchList keeps the same devices, in the same order, for the voltage
                    // passes.
                    register.Add(device.NeuronId, device.ProgrammId);
                }

                // Waits for a console line with no prompt. Only the exact lowercase text "go"
                // continues. "GO" or an empty line stops the test, and the finally block still
                // closes the network. At end of input ReadLine returns null, and the Equals call
                // throws into the catch block below.
                string stopCheck = Console.ReadLine();
                if (!stopCheck.Equals("go"))
                {
                    Console.WriteLine("Stopped - exiting....");
                    return;
                }

                _log.Debug("=======================================================");

                // Register all devices now.
                openLnsServer.ReaddDevices(openLnsSettings, register);

                // The number of devices the retry loop expects to find installed.
                int registerCount = register.ItemRegisterList.Count;

                int whileLoopCounter = 1;
                bool reading = true;

                _log.Info("Checking if all is installed.");

                // Compares the network's installed count with the register count up to four times.
                // For example, with 3 registered and 2 installed, checks 1 to 3 each re-add the
                // missing device. Check 4 stops the loop if the counts still differ, so there are
                // at most three re-adds after the first one.
                do
                {
                    List<OpenLnsDevice> deviceInstalled = openLnsServer.CompleteNeuronIdList();

                    // The check is on counts only. If the network holds a device outside the
                    // register, the counts can differ even when nothing is missing. In that case
                    // no re-add is sent, but the counter still advances.
                    if (deviceInstalled.Count != registerCount)
                    {
                        _log.Info("WhileLoopCounter: {0}, Installed: {1}, Found: {2}", whileLoopCounter, deviceInstalled.Count, registerCount);

                        // Only try 3 time to install the remaining devices.
                        if (whileLoopCounter > 3)
                        {
                            // Gives up after the retries. Testing still goes ahead with every
                            // switch in dbSwitchList, including any that never installed.
                            reading = false;
                            break;
                        }

                        // Builds a register of only the entries whose neuron ID is missing from
                        // the installed list, compared without regard to case.
                        OpenLnsItemRegisterCollection registerAgain = new OpenLnsItemRegisterCollection();

                        foreach (OpenLnsItemRegister toInstall in register.ItemRegisterList)
                        {
                            // Find this device by the neuron ID
                            OpenLnsDevice find = deviceInstalled
                                .Where(w => w.NeuronId.Equals(toInstall.NeuronId, StringComparison.OrdinalIgnoreCase))
                                .FirstOrDefault();

                            // No installed device has this neuron ID, so it is queued to be
                            // re-added in this round.
                            if (find == null)
                            {
                                _log.Info("Failed to install neuronId: {0} - will try again. Try Number: {1}", toInstall, whileLoopCounter);

                                registerAgain.Add(toInstall);
                            }
                        }

                        // ReaddDevices is skipped when nothing is missing, which happens when the
                        // count mismatch comes only from extra devices.
                        if (registerAgain.ItemRegisterList.Count > 0)
                        {
                            openLnsServer.ReaddDevices(openLnsSettings, registerAgain);
                        }
                        // Advances only on a mismatch. A matching count ends the loop through the
                        // else branch instead.
                        whileLoopCounter++;
                    }
                    else
                    {
                        reading = false;
                    }

                } while (reading);

                _log.Debug("=======================================================");
                _log.Info("12V testing on both ports (A/B).");

                // apply new voltage
                EasySwitchPortApplied appliedData = new EasySwitchPortApplied();
                // First pass: 12V, on, RunTime 10 and Dimming 100. The same settings object is
                // changed for the 24V pass below.
                appliedData.Voltage = VoltageType.EA_Voltage_12;
                appliedData.Activate = SwitchState.EA_Activity_On;
                appliedData.RunTime = 10;
                appliedData.Dimming = 100;
                activeTestingSwitch(openLnsNetwork, dbSwitchList, appliedData);

                // With zero or one switch, an extra 7 seconds pass before the 24V writes. With two
                // or more, the 24V pass follows the 12V pass directly.
                if (dbSwitchList.Count < 2)
                {
                    Thread.Sleep(7000);
                }

                _log.Debug("=======================================================");
                _log.Info("Changes switch data overt ot 24v on both ports (A/B).");
                // Only the voltage changes. Activate, RunTime and Dimming keep their 12V-pass
                // values.
                appliedData.Voltage = VoltageType.EA_Voltage_24;

                _log.Debug("=======================================================");
                _log.Info("24V testing on both ports (A/B).");
                activeTestingSwitch(openLnsNetwork, dbSwitchList, appliedData);

                // A fixed 9-second wait after the last writes, before the finally block closes the
                // network and the server.
                Thread.Sleep(9000);

                _log.Debug("================== TEST COMPLETED =====================");
            }
            catch (Exception ex)
            {
                // Only the message is logged. The response in ExecuteThis gets no error, and the
                // switch still counts as handled.
                _log.Error(ex.Message);
            }
            finally
            {
                // The network is null if any step before NetworkCreate returned failed, hence the
                // null-conditional call. The server always exists and is always closed.
                openLnsNetwork?.Close();

                openLnsServer.Close();
            }
        }

        /// <summary>
        /// Activates the testing switch.
        /// </summary>
        /// <param name="openLnsNetwork">The open LNS network.</param>
        /// <param name="deviceFoundList">The device found list.</param>
        /// <param name="appliedData">The applied data.</param>
        private void activeTestingSwitch(OpenLnsNetwork openLnsNetwork, List<DBTableEasySwitch> deviceFoundList, EasySwitchPortApplied appliedData)
        {
            // Writes the same applied settings to port A of every switch, waits 3 seconds, and
            // then does the same for port B. With n switches that is n writes, a 3-second pause
            // and n more writes.
            DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();

            foreach (DBTableEasySwitch device in deviceFoundList)
            {
                try
                {
                    // Gets the port A object of this switch record and attaches the applied
                    // settings to it. The value written is formatted from that port's Applied
                    // property.
                    EasySwitchPort port = factory.GetPort(device, PortSelectionList.A);

                    port.Applied = appliedData;

                    // Writes the formatted value to the device point named "PortA", addressed by
                    // the switch's neuron ID.
                    openLnsNetwork.AppDeviceWriteData(device.NeuronID,
                        "PortA",
                        port.Applied.GetFormattedValue_EasyPort());
                }
                catch (Exception ex)
                {
                    // A failure on one device is logged and the loop moves on, so one faulty
                    // switch does not stop the others.
                    _log.Error(ex.Message);
                }
            }

            // The 3-second gap between the port A and port B writes. It runs even when the list is
            // empty.
            Thread.Sleep(3000);

            // Second loop, for port B, with the same per-device error handling.
            foreach (DBTableEasySwitch device in deviceFoundList)
            {
                try
                {
                    EasySwitchPort port = factory.GetPort(device, PortSelectionList.B);

                    port.Applied = appliedData;

                    openLnsNetwork.AppDeviceWriteData(device.NeuronID,
                        "PortB",
                        port.Applied.GetFormattedValue_EasyPort());
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message);
                }
            }
        }


        /// <summary>
        /// Reruns the last switch test.
        /// </summary>
        private void rerunSwitchTestOpenLns()
        {
            // Re-tests the devices already installed in the network without wiping or
            // rediscovering it. It reads the installed neuron ID list and runs the same 12V then
            // 24V pass on both ports.
            OpenLnsServer openLnsServer = new OpenLnsServer();
            OpenLnsNetwork openLnsNetwork = null;

            try
            {
                _log.Info("STARTING - Retest scenario for last installed devices.");

                OpenLnsSettings openLnsSettings = new OpenLnsSettings();
                // Uses the unit-test defaults without turning off the firmware reload flag, unlike
                // the new-install test.
                openLnsSettings.ResetUnitTestDefaults();

                openLnsServer.Create();
                openLnsServer.Open();
                openLnsNetwork = openLnsServer.NetworkCreate(openLnsSettings);

                // Only a single Init is done here, with no Remove or ActiveSystemOpen, so the
                // existing installation stays in place.
                openLnsNetwork.Init();

                List<DBTableEasySwitch> dbSwitchList = new List<DBTableEasySwitch>();
                DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();

                // we have discovered devices inside the network.
                List<OpenLnsDevice> deviceFoundList = openLnsServer.CompleteNeuronIdList();

                // Every installed device is tested. There is no program ID filter and no console
                // confirmation.
                _log.Info("Existing devices found count: {0}", deviceFoundList.Count);

                // An empty list is not treated as a special case. The passes run over zero devices
                // and still wait through the 3-second and 9-second pauses.
                foreach (OpenLnsDevice device in deviceFoundList)
                {
                    _log.Info("Build switch data for NeuronID: {0}, ProgramID: {1} (Current)", device.NeuronId, device.ProgrammId);

                    DBTableEasySwitch dbSwitch = new DBTableEasySwitch();
                    dbSwitch.NeuronID = device.NeuronId;
                    factory.FactoryDefault(dbSwitch);
                    dbSwitch.Description = string.Format("Test device: {0} ProgamID: {1} (before testing)", device.NeuronId, device.ProgrammId);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortA);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortB);

                    dbSwitchList.Add(dbSwitch);
                }

                // Same 12V settings as the new-install test.
                EasySwitchPortApplied appliedData = new EasySwitchPortApplied();
                appliedData.Voltage = VoltageType.EA_Voltage_12;
                appliedData.Activate = SwitchState.EA_Activity_On;
                appliedData.RunTime = 10;
                appliedData.Dimming = 100;

                _log.Debug("=======================================================");
                _log.Info("12V testing on both ports (A/B).");
                activeTestingSwitch(openLnsNetwork, dbSwitchList, appliedData);

                // Same extra 7-second wait for zero or one device as in the new-install test.
                if (dbSwitchList.Count < 2)
                {
                    Thread.Sleep(7000);
                }

                _log.Debug("=======================================================");
                _log.Info("Changes switch data overt ot 24v on both ports (A/B).");
                appliedData.Voltage = VoltageType.EA_Voltage_24;

                _log.Debug("=======================================================");
                _log.Info("24V testing on both ports (A/B).");
                activeTestingSwitch(openLnsNetwork, dbSwitchList, appliedData);

                Thread.Sleep(9000);

                _log.Debug("================== TEST COMPLETED =====================");
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            finally
            {
                openLnsNetwork?.Close();

                openLnsServer.Close();
            }
        }


        /// <summary>
        /// Reruns the long switch test.
        /// </summary>
        private void rerunLongSwitchTestOpenLns()
        {
            // Long re-test of the installed devices. It builds the same switch list as the plain
            // re-test, but sends one cycling 24V setting with a long run time and logs when that
            // run should end.
            OpenLnsServer openLnsServer = new OpenLnsServer();
            OpenLnsNetwork openLnsNetwork = null;

            try
            {
                _log.Info("STARTING - Retest scenario for last installed devices.");

                OpenLnsSettings openLnsSettings = new OpenLnsSettings();
                openLnsSettings.ResetUnitTestDefaults();

                openLnsServer.Create();
                openLnsServer.Open();
                openLnsNetwork = openLnsServer.NetworkCreate(openLnsSettings);

                openLnsNetwork.Init();

                List<DBTableEasySwitch> dbSwitchList = new List<DBTableEasySwitch>();
                DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();

                // we have discovered devices inside the network.
                List<OpenLnsDevice> deviceFoundList = openLnsServer.CompleteNeuronIdList();

                _log.Info("Existing devices found count: {0}", deviceFoundList.Count);

                foreach (OpenLnsDevice device in deviceFoundList)
                {
                    _log.Info("Build switch data for NeuronID: {0}, ProgramID: {1} (Current)", device.NeuronId, device.ProgrammId);

                    DBTableEasySwitch dbSwitch = new DBTableEasySwitch();
                    dbSwitch.NeuronID = device.NeuronId;
                    factory.FactoryDefault(dbSwitch);
                    dbSwitch.Description = string.Format("Test device: {0} ProgamID: {1} (before testing)", device.NeuronId, device.ProgrammId);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortA);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortB);

                    dbSwitchList.Add(dbSwitch);
                }

                EasySwitchPortApplied appliedData = new EasySwitchPortApplied();
                appliedData.Voltage = VoltageType.EA_Voltage_12;
                appliedData.Activate = SwitchState.EA_Activity_On;
                // RunTime is 1800 here instead of 10, and cycling is on with CycleOnFor 10 and
                // CycleOffFor 5.
                appliedData.RunTime = 1800;
                appliedData.Dimming = 100;
                appliedData.Cycling = SwitchState.EA_Activity_On;
                appliedData.CycleOnFor = 10;
                appliedData.CycleOffFor = 5;

                _log.Debug("=======================================================");
                _log.Info("Changes switch data overt ot 24v on both ports (A/B).");

                // The voltage is changed to 24V before any write, so the 12V value set above is
                // never sent. Only a single pass runs.
                appliedData.Voltage = VoltageType.EA_Voltage_24;
                appliedData.Cycling = SwitchState.EA_Activity_On;

                _log.Debug("=======================================================");
                _log.Info("24V testing on both ports (A/B).");
                // One call writes port A of every device, waits 3 seconds, and then writes port B.
                activeTestingSwitch(openLnsNetwork, dbSwitchList, appliedData);

                // The end time is the local time plus 30 minutes, worked out here rather than read
                // from the devices.
                DateTime end24vTest = DateTime.Now;
                end24vTest = end24vTest.AddMinutes(30);

                // The "hh" format gives a 12-hour clock with no AM/PM marker, so an end time of
                // 14:05 is logged as 02:05:00.
                _log.Info("24v will be completed at: {0}", end24vTest.ToString("dd-MMM-yyyy hh:mm:ss"));

                // Waits 9 seconds and then closes the network and the server. The devices carry
                // out the long run on their own settings after the connection closes.
                Thread.Sleep(9000);

                _log.Debug("================== TEST COMPLETED =====================");
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            finally
            {
                openLnsNetwork?.Close();

                openLnsServer.Close();
            }
        }

        /// <summary>
        /// Runs the switch test for the supplied neuron ids.
        /// </summary>
        private void runSwitchTestOpenLns(string[] registerSwitches)
        {
            // Switch test for neuron IDs given on the command line. It wipes the network,
            // registers the given IDs, retries missing ones up to three times, and runs the 12V
            // then 24V pass on both ports. There is no discovery and no console confirmation.
            OpenLnsServer openLnsServer = new OpenLnsServer();
            OpenLnsNetwork openLnsNetwork = null;

            try
            {
                OpenLnsSettings openLnsSettings = new OpenLnsSettings();
                // Test defaults only. The firmware reload flag is not changed here.
                openLnsSettings.ResetUnitTestDefaults();

                openLnsServer.Create();
                openLnsServer.Open();

                openLnsNetwork = openLnsServer.NetworkCreate(openLnsSettings);

                openLnsNetwork.Init();

                // Flush the system so we can add in the right items to the nueral network (apparently even if the stuff is in there, OpenLNS doesn't mind, but I do.)
                openLnsNetwork.Remove();
                // Re-initialises the network after Remove and opens it as the active system before
                // registering.
                openLnsNetwork.Init();
                openLnsNetwork.ActiveSystemOpen();

                _log.Info("Registering know neuronid(s), supplied: {0}", registerSwitches.Length);

                List<DBTableEasySwitch> dbSwitchList = new List<DBTableEasySwitch>();
                DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();

                List<string> register = new List<string>();

                // Uninstalled onlt testing, because we are building it NEW.
                // Register the new devices
                foreach (string registerSwitch in registerSwitches)
                {
                    // The switch record gets the trimmed, upper-cased ID, while the register keeps
                    // the argument text as it was given. The installed-ID check below ignores case
                    // but not surrounding spaces.
                    string neuronID = registerSwitch.Trim().ToUpper();

                    _log.Info("Building switch data for NeuronID: {0}", neuronID);

                    DBTableEasySwitch dbSwitch = new DBTableEasySwitch();
                    dbSwitch.NeuronID = neuronID;
                    factory.FactoryDefault(dbSwitch);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortA);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortB);

                    dbSwitchList.Add(dbSwitch);
                    // The register is a plain list of ID strings, so ReaddDevices is called with
                    // the string-list form rather than the item register collection.
                    register.Add(registerSwitch);
                }

                _log.Debug("=======================================================");

                // Register all devices now.
                openLnsServer.ReaddDevices(openLnsSettings, register);

                // The expected installed count is the number of IDs supplied, duplicates included.
                int registerCount = register.Count;

                int whileLoopCounter = 1;
                bool reading = true;

                _log.Info("Checking if all is installed.");

                do
                {
                    // we have discovered devices inside the network.
                    List<OpenLnsDevice> deviceInstalled = openLnsServer.CompleteNeuronIdList();

                    // Same count-based check and up-to-three retry rule as the discovery test.
                    if (deviceInstalled.Count != registerCount)
                    {
                        _log.Info("WhileLoopCounter: {0}, Installed: {1}, Found: {2}", whileLoopCounter, deviceInstalled.Count, registerCount);

                        // Only try 3 time to install the remaining devices.
                        if (whileLoopCounter > 3)
                        {
                            reading = false;
                            break;
                        }

                        List<string> registerAgain = new List<string>();

                        foreach (string toInstall in register)
                        {
                            // Find this device by the neuron ID
                            OpenLnsDevice find = deviceInstalled
                                .Where(w => w.NeuronId.Equals(toInstall, StringComparison.OrdinalIgnoreCase))
                                .FirstOrDefault();

                            // An ID with no installed match, ignoring case, is queued for this
                            // round's re-add.
                            if (find == null)
                            {
                                _log.Info("Failed to install neuronId: {0} - will try again. Try Number: {1}", toInstall, whileLoopCounter);
                                registerAgain.Add(toInstall);
                            }
                        }

                        if (registerAgain.Count > 0)
                        {
                            // Re-adds only the missing IDs. The counter then advances whether or
                            // not anything was re-added.
                            openLnsServer.ReaddDevices(openLnsSettings, registerAgain);
                        }
                        whileLoopCounter++;
                    }
                    else
                    {
                        reading = false;
                    }

                } while (reading);

                _log.Debug("=======================================================");
                _log.Info("12V testing on both ports (A/B).");
                // apply new voltage
                EasySwitchPortApplied appliedData = new EasySwitchPortApplied();
                appliedData.Voltage = VoltageType.EA_Voltage_12;
                appliedData.Activate = SwitchState.EA_Activity_On;
                appliedData.RunTime = 10;
                appliedData.Dimming = 100;
                // The 12V pass covers every supplied ID, including any that never installed after
                // the retries.
                activeTestingSwitch(openLnsNetwork, dbSwitchList, appliedData);

                if (dbSwitchList.Count < 2)
                {
                    Thread.Sleep(7000);
                }

                _log.Debug("=======================================================");
                _log.Info("Changes switch data overt ot 24v on both ports (A/B).");
                appliedData.Voltage = VoltageType.EA_Voltage_24;

                _log.Debug("=======================================================");
                _log.Info("24V testing on both ports (A/B).");
                activeTestingSwitch(openLnsNetwork, dbSwitchList, appliedData);

                Thread.Sleep(9000);

                _log.Debug("================== TEST COMPLETED =====================");
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            finally
            {
                openLnsNetwork?.Close();

                openLnsServer.Close();
            }
        }

        /// <summary>
        /// Upgrades the xif.
        /// </summary>
        private void upgradeXif()
        {
            // Upgrades the XIF through the repository using factory defaults rather than test
            // defaults.
            try
            {
                OpenLnsSettings openLnsSettings = new OpenLnsSettings();
                openLnsSettings.ResetFactoryDefaults();
                // The repository connection is used here, unlike the tests, which open their own
                // server.
                _eaConsoleApp.Repository.ServerUpgradeXIF(openLnsSettings);
            }
            catch
            {
                // Rethrows with the original stack, so the exception reaches ExecuteThis and is
                // recorded on the response.
                throw;
            }
            finally
            {
                // The repository is disposed on both success and failure. ExecuteThis returns
                // straight after preChecks, so it is not used again in this run.
                _eaConsoleApp.Repository.Dispose();
            }
        }

        /// <summary>
        /// Readds all switches to open LNS.
        /// </summary>
        private void readdAllSwitches()
        {
            // Re-adds all switches through the repository with factory defaults. Its error and
            // dispose handling is the same as the XIF upgrade.
            try
            {
                OpenLnsSettings openLnsSettings = new OpenLnsSettings();
                openLnsSettings.ResetFactoryDefaults();
                // Exceptions from this call go through the rethrow to ExecuteThis, and the finally
                // block disposes the repository first.
                _eaConsoleApp.Repository.ReaddAllSwitches(openLnsSettings);
            }
            catch
            {
                throw;
            }
            finally
            {
                _eaConsoleApp.Repository.Dispose();
            }
        }


        /// <summary>
        /// Runs the sensor test.
        /// </summary>
        private void runSensorTestOpenLns()
        {
            // New-install sensor test. It follows the switch test's wipe, discovery, program ID
            // filter, confirmation and retry steps with sensor settings and a different accepted
            // prefix. It then switches the sensors on, polls their readings until Ctrl+C, and
            // sends an off setting.
            OpenLnsServer openLnsServer = new OpenLnsServer();
            OpenLnsNetwork openLnsNetwork = null;

            try
            {
                OpenLnsSettings openLnsSettings = new OpenLnsSettings();
                // Sensor test defaults are applied, and the firmware reload flag is then turned
                // off, as in the switch test.
                openLnsSettings.ResetUnitTestDefaultsSensor();
                openLnsSettings.ChangeReloadFirmware(false);

                openLnsServer.Create();
                openLnsServer.Open();

                openLnsNetwork = openLnsServer.NetworkCreate(openLnsSettings);

                openLnsNetwork.Init();

                // Flush the system so we can add in the right items to the nueral network (apparently even if the stuff is in there, OpenLNS doesn't mind, but I do.)
                openLnsNetwork.Remove();
                openLnsNetwork.Init();
                openLnsNetwork.ActiveSystemOpen();

                _log.Info("Running 'Discover Divices' to find existing devices on the powerline, extracting NeuronID/ProgramID.");
                openLnsNetwork.DiscoverDevicesExisting();
                // Discovery is followed by the same fixed 10-second pause before the device lists
                // are read.
                System.Threading.Thread.Sleep(10000);

                // Only uninstalled devices as we are testing/building 'NEW' devices
                List<OpenLnsDevice> deviceFoundListUninstalled = openLnsServer.DiscoveredDeviceUninstalledList();
                _log.Info("Devices Uninstalled count: {0}", deviceFoundListUninstalled.Count);

                if (deviceFoundListUninstalled.Count < 1)
                {
                    _log.Info("No data found.  Check if USB is connect, Power is on the nework, Devices are attached.");
                    return;
                }

                // Installed devices, counted for information only.
                List<OpenLnsDevice> deviceFoundListInstalled = openLnsServer.DiscoveredDeviceInstalledList();
                _log.Info("Devices Installed count: {0}", deviceFoundListInstalled.Count);

                int totalDevicesFound = deviceFoundListUninstalled.Count;
                _log.Info("Total Devices found: {0}", totalDevicesFound);

                List<DBTableEasySensor> dbSensorList = new List<DBTableEasySensor>();
                DBTableEasySensorFactory factorySensor = new DBTableEasySensorFactory();

                // Uninstalled onlt testing, because we are building it NEW.
                OpenLnsItemRegisterCollection register = new OpenLnsItemRegisterCollection();
                // Register the new devices
                foreach (OpenLnsDevice device in deviceFoundListUninstalled)
                {
                    string programId = device.ProgrammId.Trim();
                    bool keepGoing = true;

                    // Same inverted keepGoing rule as the switch test: the all-zero prefix or the
                    // sensor prefix below accepts a device, and anything else is logged and
                    // skipped.
                    if (programId.StartsWith("000000000000"))
                    {
                        keepGoing = false;
                    }

                    if (keepGoing && programId.StartsWith("9FFFFA220106"))
                    {
                        keepGoing = false;
                    }

                    if (keepGoing)
                    {
                        _log.Error("Device skipped - NeuronID: {0}, ProgramID: {1}.  Reason: Device found by discovery process didn't match expected programmID by ObnoNia",
                            device.NeuronId, device.ProgrammId);
                        continue;
                    }

                    _log.Info("Building switch data for NeuronID: {0}, ProgramID: {1} (Current)", device.NeuronId, device.ProgrammId);


                    // Here FactoryDefault runs before NeuronID and Description are set, so both
                    // replace whatever the factory assigned.
                    DBTableEasySensor dbSensor = new DBTableEasySensor();

                    factorySensor.FactoryDefault(dbSensor);

                    dbSensor.NeuronID = device.NeuronId;
                    dbSensor.Description = string.Format("Test device: {0} ProgamID: {1} (before testing)", device.NeuronId, device.ProgrammId);

                    dbSensorList.Add(dbSensor);

                    // The register holds accepted neuron and program IDs. dbSensorList keeps the
                    // same devices for the sensor writes.
                    register.Add(device.NeuronId, device.ProgrammId);
                }

                // Unlike the switch test, a prompt is printed and the answer is compared without
                // regard to case, so "GO", "Go" and "go" all continue.
                Console.Write("Type 'GO' to continue: ");
                string stopCheckSensors = Console.ReadLine();
                if (!stopCheckSensors.Equals("go", StringComparison.OrdinalIgnoreCase))
                {
                    Console.WriteLine("Stopped - exiting....");
                    return;
                }

                _log.Debug("=======================================================");

                // Register all devices now.
                openLnsServer.ReaddDevices(openLnsSettings, register);

                // The expected installed count for the same four-check retry loop as the switch
                // test.
                int registerCount = register.ItemRegisterList.Count;

                int whileLoopCounter = 1;
                bool reading = true;

                _log.Info("Checking if all is installed.");

                do
                {
                    List<OpenLnsDevice> deviceInstalled = openLnsServer.CompleteNeuronIdList();

                    if (deviceInstalled.Count != registerCount)
                    {
                        _log.Info("WhileLoopCounter: {0}, Installed: {1}, Found: {2}", whileLoopCounter, deviceInstalled.Count, registerCount);

                        // Only try 3 time to install the remaining devices.
                        if (whileLoopCounter > 3)
                        {
                            // Gives up after the third re-add. Sensor testing still runs over the
                            // whole list.
                            reading = false;
                            break;
                        }

                        OpenLnsItemRegisterCollection registerAgain = new OpenLnsItemRegisterCollection();

                        foreach (OpenLnsItemRegister toInstall in register.ItemRegisterList)
                        {
                            // Find this device by the neuron ID
                            OpenLnsDevice find = deviceInstalled
                                .Where(w => w.NeuronId.Equals(toInstall.NeuronId, StringComparison.OrdinalIgnoreCase))
                                .FirstOrDefault();

                            if (find == null)
                            {
                                _log.Info("Failed to install neuronId: {0} - will try again. Try Number: {1}", toInstall, whileLoopCounter);

                                registerAgain.Add(toInstall);
                            }
                        }

                        if (registerAgain.ItemRegisterList.Count > 0)
                        {
                            openLnsServer.ReaddDevices(openLnsSettings, registerAgain);
                        }
                        whileLoopCounter++;
                    }
                    else
                    {
                        reading = false;
                    }

                } while (reading);

                _log.Debug("=======================================================");

                _log.Info("Starting sensor testing.");

                // The first call writes an on setting with both voltages to every sensor and may
                // then enter the reading loop. The second call writes the off setting, and it also
                // returns early or loops depending on where its Activate value falls in the enum
                // order.
                EasySensorDevice sensorDevice = new EasySensorDevice();

                sensorDevice.Config.VoltageRequired = SensorVoltageType.EA_VDC_Both;
                sensorDevice.Config.Activate = SwitchState.EA_Activity_On;
                activeTestingSensor(openLnsNetwork, dbSensorList, sensorDevice);

                // The same config object is reused with no voltage and Activate off for the
                // closing write.
                sensorDevice.Config.VoltageRequired = SensorVoltageType.EA_VDC_Nil;
                sensorDevice.Config.Activate = SwitchState.EA_Activity_Off;
                activeTestingSensor(openLnsNetwork, dbSensorList, sensorDevice);

                _log.Debug("================== TEST COMPLETED =====================");
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            finally
            {
                openLnsNetwork?.Close();

                openLnsServer.Close();
            }
        }

        // Runtest again.
        private void rerunSensorTestOpenLns()
        {
            // Re-tests the sensors already installed in the network, without Remove, discovery or
            // confirmation. It uses the same on-then-off sequence as the new-install sensor test.
            OpenLnsServer openLnsServer = new OpenLnsServer();
            OpenLnsNetwork openLnsNetwork = null;

            try
            {
                _log.Info("STARTING - Retest scenario for last installed devices.");

                OpenLnsSettings openLnsSettings = new OpenLnsSettings();
                // Sensor test defaults only, with no firmware flag change.
                openLnsSettings.ResetUnitTestDefaultsSensor();

                openLnsServer.Create();
                openLnsServer.Open();
                openLnsNetwork = openLnsServer.NetworkCreate(openLnsSettings);

                openLnsNetwork.Init();

                List<DBTableEasySensor> dbSensorList = new List<DBTableEasySensor>();
                DBTableEasySensorFactory factory = new DBTableEasySensorFactory();

                // we have discovered devices inside the network.
                List<OpenLnsDevice> deviceFoundList = openLnsServer.CompleteNeuronIdList();

                _log.Info("Existing devices found count: {0}", deviceFoundList.Count);

                // Unlike the switch re-test, an empty network ends the method here. The finally
                // block still closes the network and the server.
                if (deviceFoundList.Count < 1)
                {
                    _log.Warn("No installed devices found on the network.");
                    return;
                }

                // Every installed device is treated as a sensor. There is no program ID filter.
                foreach (OpenLnsDevice device in deviceFoundList)
                {
                    DBTableEasySensor dbSensor = new DBTableEasySensor();
                    factory.FactoryDefault(dbSensor);
                    dbSensor.NeuronID = device.NeuronId;
                    dbSensor.Description = string.Format("Test device: {0} ProgamID: {1} (before testing)", device.NeuronId, device.ProgrammId);
                    dbSensorList.Add(dbSensor);
                }

                _log.Debug("=======================================================");

                _log.Info("Starting sensor testing.");

                EasySensorDevice sensorDevice = new EasySensorDevice();

                // On with both voltages, then the off setting, in the same order as the
                // new-install sensor test.
                sensorDevice.Config.VoltageRequired = SensorVoltageType.EA_VDC_Both;
                sensorDevice.Config.Activate = SwitchState.EA_Activity_On;
                activeTestingSensor(openLnsNetwork, dbSensorList, sensorDevice);

                sensorDevice.Config.VoltageRequired = SensorVoltageType.EA_VDC_Nil;
                sensorDevice.Config.Activate = SwitchState.EA_Activity_Off;
                activeTestingSensor(openLnsNetwork, dbSensorList, sensorDevice);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            finally
            {
                openLnsNetwork?.Close();

                openLnsServer.Close();
            }
        }


        /// <summary>
        /// Writes the given config to every sensor. For an activating setting it then waits 3
        /// seconds, hooks Ctrl+C to switch all sensors off, stops logging and prints readings about
        /// once per second until keepLooping goes false.
        /// </summary>
        private void activeTestingSensor(OpenLnsNetwork openLnsNetwork, List<DBTableEasySensor> deviceFoundList, EasySensorDevice sensorDevice)
        {
            // Each sensor is written at the "SensorConfig" point. A failure is logged and the loop
            // moves on to the next sensor.
            foreach (DBTableEasySensor device in deviceFoundList)
            {
                try
                {
                    openLnsNetwork.AppDeviceWriteData(device.NeuronID,
                        "SensorConfig",
                        sensorDevice.Config.GetFormattedValue());
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message);
                }
            }

            // An empty list returns after the (empty) write loop, before any wait, handler or
            // reading loop.
            if (deviceFoundList.Count < 1)
            {
                _log.Info("No devices found.");
                return;
            }

            // Returns after the write when Activate compares below EA_Activity_Off in the enum's
            // ordering. Values that compare equal or higher go on to the reading loop.
            if (sensorDevice.Config.Activate < SwitchState.EA_Activity_Off)
            {
                return;
            }

            _log.Info("Waiting  3secs for sensors to come alive...");
            // A fixed 3-second pause between the config write and the first reading.
            Thread.Sleep(3000);

            // Console.CancelKeyPress is a static event, so each call that reaches this point adds
            // another handler that captures this call's device list and network. The handler
            // leaves e.Cancel false, so after it returns the runtime ends the process.
            Console.CancelKeyPress += new ConsoleCancelEventHandler((sender, e) =>
            {
                // Stops the reading loop below before the off settings are sent.
                keepLooping = false;

                // A separate off config (no voltage, Activate off) is built here so the caller's
                // config object is left as it was.
                EasySensorDevice sensorDeviceOff = new EasySensorDevice();

                sensorDeviceOff.Config.VoltageRequired = SensorVoltageType.EA_VDC_Nil;
                sensorDeviceOff.Config.Activate = SwitchState.EA_Activity_Off;

                foreach (DBTableEasySensor device in deviceFoundList)
                {
                    try
                    {
                        _log.Info("Turning OFF sensor.  NeuronID: {0}", device.NeuronID);
                        openLnsNetwork.AppDeviceWriteData(device.NeuronID,
                            "SensorConfig",
                            sensorDeviceOff.Config.GetFormattedValue());
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex.Message);
                    }
                }
            });


            _log.Info("Reading data from sensor devices.");

            // Clears the console and stops the logger before polling, so that only the reading
            // lines below appear.
            Console.Clear();
            _log.StopLogging();


            var sensorReading = new EasySensorReading();
            // A do-while loop: the body runs at least once even if keepLooping is already false.
            // It exits only after Ctrl+C clears the flag.
            do
            {

                foreach (DBTableEasySensor device in deviceFoundList)
                {
                    try
                    {
                        // Reads the "Reading" point of each sensor in turn. Each value clears the
                        // console before it is printed, so only the last sensor's value stays
                        // visible after each pass.
                        string readingValue = openLnsNetwork.AppDeviceReadData(device.NeuronID,
                            "Reading");

                        Console.Clear();
                        Console.WriteLine("Sensor Reading: {0}", readingValue);
                    }
                    catch (Exception ex)
                    {
                        // The logger was stopped above, so read errors go to the stopped logger
                        // and do not end the loop.
                        _log.Error(ex.Message);
                    }
                }

                // A 1-second pause between passes, so each sensor is read about once per second
                // plus the read time.
                Thread.Sleep(1000);

            } while (keepLooping);
        }
        /// <summary>
        /// Adds the supplied neuron ids to open LNS.
        /// </summary>
        private void addSwitchListToOpenLns(string[] registerSwitches, bool sensor)
        {
            // Wipes the network and registers the given neuron IDs, retrying missing ones up to
            // three times. Unlike runSwitchTestOpenLns(string[]), it writes no test settings
            // afterwards. Errors are only logged, and the network and server are closed in the
            // finally block.
            OpenLnsServer openLnsServer = new OpenLnsServer();
            OpenLnsNetwork openLnsNetwork = null;

            try
            {
                OpenLnsSettings openLnsSettings = new OpenLnsSettings();

                // Switch test defaults are always applied first. When sensor is true, the sensor
                // defaults are applied afterwards, so any setting both methods touch ends with the
                // sensor value.
                openLnsSettings.ResetUnitTestDefaults();

                if (sensor)
                {
                    openLnsSettings.ResetUnitTestDefaultsSensor();
                }

                openLnsServer.Create();
                openLnsServer.Open();
                openLnsNetwork = openLnsServer.NetworkCreate(openLnsSettings);

                openLnsNetwork.Init();

                // Flush the system so we can add in the right items to the nueral network (apparently even if the stuff is in there, OpenLNS doesn't mind, but I do.)
                openLnsNetwork.Remove();
                openLnsNetwork.Init();
                // Same order as the other fresh installs: Init, Remove, Init again, then
                // ActiveSystemOpen before registering.
                openLnsNetwork.ActiveSystemOpen();

                _log.Info("Registering know neuronid(s), supplied: {0}", registerSwitches.Length);

                List<DBTableEasySwitch> dbSwitchList = new List<DBTableEasySwitch>();
                DBTableEasySwitchFactory factory = new DBTableEasySwitchFactory();

                List<string> register = new List<string>();

                // Uninstalled onlt testing, because we are building it NEW.
                // Register the new devices
                foreach (string registerSwitch in registerSwitches)
                {
                    // The trimmed, upper-cased ID goes into the local switch record, while the
                    // register keeps the original argument text for ReaddDevices and the
                    // installed-ID check.
                    string neuronID = registerSwitch.Trim().ToUpper();

                    _log.Info("Building switch data for NeuronID: {0}", neuronID);

                    DBTableEasySwitch dbSwitch = new DBTableEasySwitch();
                    dbSwitch.NeuronID = neuronID;
                    factory.FactoryDefault(dbSwitch);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortA);
                    factory.TestingSwitchSetPortDefault(dbSwitch.PortB);

                    dbSwitchList.Add(dbSwitch);
                    register.Add(registerSwitch);
                }


                _log.Debug("=======================================================");

                // Register all devices now.
                openLnsServer.ReaddDevices(openLnsSettings, register);

                // The expected count is the number of supplied IDs, duplicates included.
                int registerCount = register.Count;

                int whileLoopCounter = 1;
                bool reading = true;

                _log.Info("Checking if all is installed.");

                // Same count-based loop as the other installs: up to four checks and three re-adds
                // of the IDs missing from the installed list.
                do
                {
                    // we have discovered devices inside the network.
                    List<OpenLnsDevice> deviceInstalled = openLnsServer.CompleteNeuronIdList();

                    if (deviceInstalled.Count != registerCount)
                    {
                        _log.Info("WhileLoopCounter: {0}, Installed: {1}, Found: {2}", whileLoopCounter, deviceInstalled.Count, registerCount);

                        // Only try 3 time to install the remaining devices.
                        if (whileLoopCounter > 3)
                        {
                            reading = false;
                            break;
                        }

                        List<string> registerAgain = new List<string>();

                        foreach (string toInstall in register)
                        {
                            // Find this device by the neuron ID
                            OpenLnsDevice find = deviceInstalled
                                .Where(w => w.NeuronId.Equals(toInstall, StringComparison.OrdinalIgnoreCase))
                                .FirstOrDefault();

                            if (find == null)
                            {
                                _log.Info("Failed to install neuronId: {0} - will try again. Try Number: {1}", toInstall, whileLoopCounter);
                                registerAgain.Add(toInstall);
                            }
                        }

                        if (registerAgain.Count > 0)
                        {
                            openLnsServer.ReaddDevices(openLnsSettings, registerAgain);
                        }
                        whileLoopCounter++;
                    }
                    else
                    {
                        reading = false;
                    }

                } while (reading);
            }
            catch (Exception ex)
            {
                // Only the message is logged. ExecuteThis still returns with no error on the
                // response.
                _log.Error(ex.Message);
            }
            finally
            {
                openLnsNetwork?.Close();

                openLnsServer.Close();
            }
        }

    }
}
