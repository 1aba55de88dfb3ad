/*
 * Wraps an OpenLnsServer and its current network. It connects, disconnects and reconnects, runs
 * device discovery, installs, removes and resets devices, and reads or writes the named data
 * points of switch devices. Connect creates and opens the server, builds the network and sets two
 * flags: isConnected once the network is initialised, and isAvailable only once its active system
 * opens. CheckIfConnected reads those flags before writes and turns the connected-but-unavailable
 * state into an exception. Disconnect(true) must come before Reconnect, which reopens the existing
 * network. Discovery works on a freshly removed network, polls for uninstalled devices, then
 * reconnects with factory default settings and classifies each device it found against the
 * installed list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter.Helper;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.CrossCutter.Validation;
using DRASANEX.Data.OpenLNS;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Data
{
    /// <summary>
    /// This class exposes a subset of operations which replicate the API calls from OpenLNS.  
    /// This class is contructed and relies on the Echelon install and Distibuted Dll's which must be installed and registered on the clients machine.
    /// <see cref="http://docs.lonmark.org/page/OpenLNS_Documentation/"/>
    /// </summary>
    public class OpenLnsServerRepository : IOpenLnsRepository, IDisposable
    {
        internal LogService log;
        public OpenLnsServer LnsServer { get; private set; }
        /// <summary>
        /// Becomes true once Connect has set and initialised the network, or after a successful
        /// Reconnect; Disconnect clears it whatever happens.
        /// </summary>
        private bool isConnected { get; set; }
        /// <summary>
        /// Becomes true only after the network's active system has opened. It stays false when
        /// Connect reaches the network but the open fails, and CheckIfConnected reports that case
        /// with its USB dongle message.
        /// </summary>
        private bool isAvailable { get; set; }
        /// <summary>
        /// Each Disconnect call sets this to its argument; Reconnect refuses to run unless the last
        /// Disconnect was temporary.
        /// </summary>
        private bool isTemporaryDisconnect { get; set; }
        public bool IsBusy { get; private set; }

        /// <summary>
        /// Data point names passed to the network's read and write calls. Write picks the port A or
        /// B member by the request action and port, and ReadOutDataPoints reads the Status names.
        /// </summary>
        public const string EASYPORT_PORTA = "PortA";
        public const string EASYPORT_PORTB = "PortB";
        public const string EASYPORT_PORTA_Status = "PortAStatus";
        public const string EASYPORT_PORTB_Status = "PortBStatus";
        public const string EASYPORT_PORTA_DimAdj = "PortADimAdj";
        public const string EASYPORT_PORTB_DimAdj = "PortBDimAdj";
        public const string EASYPORT_PORTA_TimeAdj = "PortATimeAdj";
        public const string EASYPORT_PORTB_TimeAdj = "PortBTimeAdj";
        public const string EASYPORT_PORTA_DimType = "PortADimModeAdj";
        public const string EASYPORT_PORTB_DimType = "PortBDimModeAdj";

        public const string EASYSENSOR_CONFIG = "SensorConfig";
        public const string EASYSENSOR_READING = "Reading";

        /// <summary>
        /// Creates the server object without creating or opening it; Connect does that on first
        /// use, so all flags start false.
        /// </summary>
        public OpenLnsServerRepository()
        {
            LnsServer = new OpenLnsServer();
            log = new LogService(GetType());
            isAvailable = false;
            isConnected = false;
            isTemporaryDisconnect = false;
        }

        /// <summary>
        /// Closes the server through a non-temporary Disconnect, whose errors are logged rather
        /// than thrown, then drops the server reference. After that, Connect throws an
        /// OpenLnsException internally, which its own catch logs.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
            LnsServer = null;
        }

        public void SetSytemLogging(EventLog systemLog)
        {
            LnsServer.SetSystemLogging(systemLog);
        }

        public bool IsAvailable()
        {
            return isAvailable;
        }

        public bool Connected()
        {
            return isConnected;
        }

        /// <summary>
        /// Errors anywhere in setup are logged and swallowed, so callers learn the outcome only
        /// through Connected and IsAvailable.
        /// </summary>
        public void Connect(OpenLnsSettings settings)
        {
            // Cleared first, so a failure before the network is initialised leaves the repository
            // reported as disconnected.
            isConnected = false;

            try
            {
                #region Create and Prepare Smart Server
                if (this.LnsServer == null)
                {
                    throw new OpenLnsException("OpenLNS server is not created.");
                }

                // Create and Open run only while the server reports them as still needed, so a
                // repeated Connect reuses the same server.
                if (this.LnsServer.Created == false)
                {
                    this.LnsServer.Create();
                }

                if (this.LnsServer.Opened == false)
                {
                    this.LnsServer.Open();
                }
                #endregion

                #region Network Work

                // Null settings fall back to factory defaults; DiscoverDevices relies on this to
                // return to the default network after discovery.
                if (settings == null)
                {
                    log.Info("Network Create - Setttings NULL - Resetting to factory defaults");
                    settings = new OpenLnsSettings();
                    settings.ResetFactoryDefaults();
                }

                // Every call builds a new network object from the server's LCA object server and
                // these settings, and it replaces the server's current network.
                var openLcaNetwork = new OpenLnsNetwork(this.LnsServer.LcaObjectServer, settings);
                LnsServer.NetworkSet(openLcaNetwork);

                // With ForceNetworkRemoval set, Reset removes the network, initialises a fresh one
                // and opens its active system. The flag is then cleared, so later connects with
                // the same settings object only initialise. Otherwise the existing network is
                // simply initialised.
                if (settings.ForceNetworkRemoval == true)
                {
                    Reset();
                    settings.ChangeForceNetworkRemoval(false);
                }
                else
                {
                    LnsServer.Network.Init();
                }

                // Marked connected before the active system opens, so a failure here leaves
                // isConnected true and isAvailable false, the state CheckIfConnected rejects.
                isConnected = true;
                try
                {
                    isAvailable = false;
                    LnsServer.Network.ActiveSystemOpen();
                    isAvailable = true;
                }
                catch (Exception eSmartNetwork)
                {
                    log.Error(eSmartNetwork.Message);
                }

                #endregion
            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }
        }

        /// <summary>
        /// Reopens the network kept from the earlier connection instead of building a new one, so
        /// the settings from the last Connect still apply. On failure the error is logged and both
        /// flags keep the false values Disconnect left.
        /// </summary>
        public void Reconnect()
        {
            if (isTemporaryDisconnect == false)
            {
                throw new OpenLnsException("You can only use this when Disconnect(temporary = true).  Use a normal connect with settings.");
            }

            try
            {
                // Try Again
                LnsServer.Network.Open();
                LnsServer.Network.ActiveSystemOpen();
                isConnected = true;
                isAvailable = true;
            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }
        }

        /// <summary>
        /// A temporary disconnect only disconnects the server and keeps its network for Reconnect;
        /// otherwise the server is closed. The finally block clears both flags even when the call
        /// throws, and the exception is only logged.
        /// </summary>
        public void Disconnect(bool temporary = false)
        {
            try
            {
                isTemporaryDisconnect = temporary;
                if (temporary == true)
                {
                    LnsServer.Disconnect();
                }
                else
                {
                    LnsServer.Close();
                }

            }
            catch (Exception e)
            {
                log.Error(e.Message);
            }
            finally
            {
                isAvailable = false;
                isConnected = false;
            }
        }

        /// <summary>
        /// Removes and recreates the current network and opens its active system. Unlike Connect,
        /// it sets no flags and lets exceptions reach the caller.
        /// </summary>
        public void Reset()
        {
            // Re-establish SmartNetwork
            LnsServer.Network.Remove();
            LnsServer.Network.Init();
            LnsServer.Network.ActiveSystemOpen();
        }

        /// <summary>
        /// Runs before writes. If the repository is disconnected, it tries one Connect with the
        /// current network's settings. It then throws if the network opened without its active
        /// system, or if IsBusy is set. If that Connect fails entirely, isConnected stays false and
        /// the only exception left to throw here is the busy one.
        /// </summary>
        public void CheckIfConnected()
        {
            if (isConnected == false)
            {
                Connect(LnsServer.Network.Settings);
            }

            if (isConnected == true && isAvailable == false)
            {
                throw new OpenLnsException("LnsServer network can't be created, most likely cause if the USB Dongle is not connected into the computer or is not turned ON.");
            }

            if (IsBusy == true)
            {
                throw new OpenLnsException("LnsServer is busy. Another process is running and this operation can't be completed.  Wait until the few minutes and try again.");
            }
        }

        public void UpdateXif(OpenLnsSettings settings)
        {
            LnsServer.UpdateXif(settings);
        }

        public void ReaddDevices(OpenLnsSettings settings, List<string> neuronidList)
        {
            LnsServer.ReaddDevices(settings, neuronidList);
        }

        /// <summary>
        /// Runs a full discovery and reports progress through discoverySettings events. The final
        /// event always carries cancelResponse, whose status starts as Error. Errors in the main
        /// steps are logged and added to that response instead of being thrown.
        /// </summary>
        public void DiscoverDevices(OpenLnsSettings discoverySettings)
        {
            var cancelResponse = new DeviceDiscoveredResponse(DeviceStepStatusType.Error);

            try
            {
                //Stop the server and set busy - automatically creates 'NEW' Network
                LnsServer.LcaServerBusyStatus(true);

                discoverySettings.RaiseAnEvent(
                    new DeviceDiscoveredResponse(
                        DeviceStepStatusType.NetworkRemove));

                // Closing the current network and then connecting with ForceNetworkRemoval set
                // sends Connect through Reset. Discovery therefore runs on a freshly initialised
                // network built from discoverySettings.
                LnsServer.Network.Close();

                discoverySettings.ChangeForceNetworkRemoval(true);
                Connect(discoverySettings);

                discoverySettings.RaiseAnEvent(
                    new DeviceDiscoveredResponse(
                        DeviceStepStatusType.Discovering));

                // The count returned here is the target the polling loop waits for.
                var expectedDevices = LnsServer.Network.DiscoverDevicesExisting();

                var deviceListDiscovered = new List<OpenLnsDevice>();
                var deviceTryCounter = 0;
                var sw = new Stopwatch();
                sw.Start();

                // Each pass reads the uninstalled devices seen so far and raises a progress event
                // with them, the expected count, the attempt number and the elapsed time. The
                // counter check runs after the event, so at most 51 passes are made: pass 51
                // reports and then breaks without sleeping. That is 50 two-second waits, roughly
                // 100 seconds plus read time. With an expected count of zero, the loop makes one
                // pass and ends.
                do
                {
                    deviceTryCounter++;
                    deviceListDiscovered = LnsServer.DiscoveredDeviceUninstalledList();

                    var inbetweenResponse = new DeviceDiscoveredResponse(
                        DeviceStepStatusType.Discovering);

                    inbetweenResponse.DeviceFoundList.AddRange(deviceListDiscovered);
                    inbetweenResponse.DevicesFound = expectedDevices;
                    inbetweenResponse.TryCounter = deviceTryCounter;
                    inbetweenResponse.RunTime = DateTimeHelper.GetPlainEnglishTimePhrase(sw.Elapsed);

                    discoverySettings.RaiseAnEvent(inbetweenResponse);

                    if (deviceTryCounter > 50)
                    {
                        cancelResponse.AddError("Device found counter has reached max of 50 tries and is existing as not all discovered devices have been found.");
                        break;
                    }

                    //This wait is needed for the network to sink - and not cause arrors.
                    Thread.Sleep(2000);

                } while (deviceListDiscovered.Count < expectedDevices);

                sw.Stop();

                cancelResponse.RunTime = DateTimeHelper.GetPlainEnglishTimePhrase(sw.Elapsed);
                // The list is read again after the loop, so it can include devices that arrived
                // after the last progress event. The finally block tests this list before it lists
                // the installed devices.
                cancelResponse.DeviceFoundList.AddRange(LnsServer.DiscoveredDeviceUninstalledList());

            }
            catch (Exception e)
            {
                log.Error(e.Message);
                cancelResponse.AddError(e.Message);
            }
            finally
            {
                // Removes the discovery network unless its settings mark it as the default
                // network. It then reconnects with factory default settings through Connect(null)
                // and only afterwards clears the busy status.
                if (LnsServer.Network != null)
                {
                    if (LnsServer.Network.Settings.IsNetworkDefault == false)
                    {
                        LnsServer.Network.Remove();
                    }
                }

                Connect(null);

                LnsServer.LcaServerBusyStatus(false);

                // Installed devices are listed only when something was found, since
                // EstablishKnownDevices returns early otherwise.
                if (cancelResponse.HasDeviceFoundList)
                    cancelResponse.DeviceList.AddRange(LnsServer.DeviceListAll());

                EstablishKnownDevices(cancelResponse);

                discoverySettings.RaiseAnEvent(cancelResponse);
            }
        }

        /// <summary>
        /// Both installed and uninstalled lists come from the server's current network, so they
        /// reflect whichever network the last Connect or discovery left in place.
        /// </summary>
        public List<OpenLnsDevice> DeviceListInstalled()
        {
            var openLNSNetwork = LnsServer.Network;
            return openLNSNetwork.AppDeviceBuildList(openLNSNetwork.AppDeviceInstalledList());
        }

        public List<OpenLnsDevice> DeviceListUninstalled()
        {
            var openLNSNetwork = LnsServer.Network;
            return openLNSNetwork.AppDeviceBuildList(openLNSNetwork.AppDeviceUninstalledList());
        }

        public List<OpenLnsDevice> DeviceListAll()
        {
            return LnsServer.DeviceListAll();
        }

        /// <summary>
        /// CheckIfConnected runs once here and again for each item inside the single-item Write.
        /// </summary>
        public void Write(List<EasySwitchPortApplied> values)
        {
            CheckIfConnected();

            foreach (var item in values)
                Write(item);
        }

        /// <summary>
        /// Picks the data point and the matching formatter on the value from the request action and
        /// port. For example, an UpdateDimming request on port B formats with
        /// GetFormattedValue_DimUpdate and writes to PortBDimAdj. Any action not matched below
        /// falls through to the standard port point.
        /// </summary>
        public void Write(EasySwitchPortApplied value)
        {
            CheckIfConnected();

            if (value == null)
                throw new NullReferenceException("Smart server 'write' process requires and 'EasySwitchPort' object, which was missing.");

            if (String.IsNullOrWhiteSpace(value.NeuronID))
                throw new EasySwitchException("The 'EasySwitchPort.NeuronId' is missing and must be entered.");

            string ftpName = null;
            string formattedValue = null;

            if (value.RequestAction == SwitchRequestActionType.UpdateDimming)
            {
                formattedValue = value.GetFormattedValue_DimUpdate();

                // In these three branches any port other than A selects the B member, while the
                // standard branch defaults to A unless the port is B.
                ftpName = value.Port == PortSelectionList.A
                    ? EASYPORT_PORTA_DimAdj
                    : EASYPORT_PORTB_DimAdj;
            }
            else if (value.RequestAction == SwitchRequestActionType.UpdateDimmingType)
            {
                formattedValue = value.GetFormattedValue_DimAdj();

                ftpName = value.Port == PortSelectionList.A
                    ? EASYPORT_PORTA_DimType
                    : EASYPORT_PORTB_DimType;
            }
            else if (value.RequestAction == SwitchRequestActionType.TimeDelayAdjustment)
            {
                formattedValue = value.GetFormattedValue_TimeAdj();

                ftpName = value.Port == PortSelectionList.A
                    ? EASYPORT_PORTA_TimeAdj
                    : EASYPORT_PORTB_TimeAdj;
            }
            else // Standard EasyPort
            {
                formattedValue = value.GetFormattedValue_EasyPort();

                ftpName = EASYPORT_PORTA;
                if (value.Port == PortSelectionList.B)
                    ftpName = EASYPORT_PORTB;
            }

            if (String.IsNullOrWhiteSpace(ftpName))
            {
                throw new EasySwitchException("When writing value for NeuronID: {0} - Port: {1}, the value was empty which is an unexpected result.",
                    value.NeuronID, value.Port.ToString());
            }

            log.Debug("_lnsServer.WriteData(value.NeuronID[{0}], ftpMemberName[{1}], formattedValue[{2}])",
               value.NeuronID, ftpName, formattedValue);

            LnsServer.Network.AppDeviceWriteData(value.NeuronID, ftpName, formattedValue);
        }

        /// <summary>
        /// Reads the standard data point of both ports for one device and returns them as a
        /// two-item list, A first, then B. No connection check is made before reading.
        /// </summary>
        public List<EasySwitchPortApplied> Get(string neuronId)
        {
            log.Debug("Get(string neuronId[{0}])", neuronId);

            var returnValues = new List<EasySwitchPortApplied>();

            var portA = new EasySwitchPortApplied(PortSelectionList.A);
            var portB = new EasySwitchPortApplied(PortSelectionList.B);

            returnValues.Add(portA);
            returnValues.Add(portB);

            portA.NeuronID = neuronId;
            portB.NeuronID = neuronId;

            portA.SetFormattedData_EasyPort(this.LnsServer.Network.AppDeviceReadData(neuronId, EASYPORT_PORTA));
            portB.SetFormattedData_EasyPort(this.LnsServer.Network.AppDeviceReadData(neuronId, EASYPORT_PORTB));

            return returnValues;
        }

        /// <summary>
        /// Returns two entries for each neuron ID the server knows, in the order the server lists
        /// them.
        /// </summary>
        public List<EasySwitchPortApplied> GetAll()
        {
            var returnValues = new List<EasySwitchPortApplied>();

            var devices = this.LnsServer.CompleteNeuronIdList();
            foreach (var device in devices)
            {
                returnValues.AddRange(Get(device.NeuronId));
            }

            return returnValues;
        }

        /// <summary>
        /// Returns null for any port value other than A or B.
        /// </summary>
        public EasySwitchPortApplied GetPort(string neuronId, PortSelectionList thisPort)
        {
            if (thisPort == PortSelectionList.A)
            {
                var data = this.LnsServer.Network.AppDeviceReadData(neuronId, EASYPORT_PORTA);
                log.Debug("lnsServer.ReadData(neuronId[{0}], PortA) = {1}", neuronId, data);

                var portA = new EasySwitchPortApplied(PortSelectionList.A);
                portA.SetFormattedData_EasyPort(data);
                portA.NeuronID = neuronId;

                return portA;
            }
            else if (thisPort == PortSelectionList.B)
            {
                var data = this.LnsServer.Network.AppDeviceReadData(neuronId, EASYPORT_PORTB);
                log.Debug("lnsServer.ReadData(neuronId[{0}], PortB) = {1}", neuronId, data);

                var portB = new EasySwitchPortApplied(PortSelectionList.B);
                portB.SetFormattedData_EasyPort(data);
                portB.NeuronID = neuronId;

                return portB;
            }

            return null;
        }

        public void Delete(string neuronId)
        {
            log.Debug("lnsServer.RemoveDevice(neuronId[{0}])", neuronId);

            this.LnsServer.Network.AppDeviceRemove(neuronId);
        }

        /// <summary>
        /// Validates the neuron ID and registers the device template from the XIF file named in the
        /// current network's settings. It then adds the device, passing the neuron ID as both of
        /// its first two arguments, with the settings' ReloadFirmware flag. Validation failures
        /// throw an EasySwitchException holding the broken rules.
        /// </summary>
        public void Add(string neuronId)
        {
            var ruleValidNeuronID = new ValidateNeuronID(neuronId);
            ruleValidNeuronID.Validate();

            if (ruleValidNeuronID.RulesBroken.HasBrokenRules)
                throw new EasySwitchException(ruleValidNeuronID.RulesBroken.ToString());

            var settings = this.LnsServer.Network.Settings;

            log.Debug("App Device - Add / Find an existing XIF interface (FileName: {0}, Location: {1}",
                settings.FileNameXifWithoutExtension, settings.FullPathToXif);

            var deviceTemplate = this.LnsServer.Network.DeviceTemplateAdd(
                settings.FileNameXifWithoutExtension, settings.FullPathToXif);

            log.Debug("App Device - XIF process - Completed");

            log.Debug("App Device - Adding device (NeuronId: {0}) and uploading APB file / linking with XIF Interface", neuronId);

            LnsServer.Network.AppDeviceAdd(neuronId, neuronId,
                        deviceTemplate, settings.ReloadFirmware);

            log.Debug("App Device - APB process - Completed", neuronId);
        }

        /// <summary>
        /// Follows the same steps as Add(string), except that the firmware reload flag depends on
        /// the device's program ID. One specific ID always adds without reloading; any other ID,
        /// including null, uses the settings' ReloadFirmware value.
        /// </summary>
        public void Add(DTODeviceInstall deviceToInstall)
        {
            var neuronId = deviceToInstall.NeuronID;
            var programId = deviceToInstall.ProgrammID;
            var reloadFirmware = true;

            var ruleValidNeuronID = new ValidateNeuronID(neuronId);
            ruleValidNeuronID.Validate();

            if (ruleValidNeuronID.RulesBroken.HasBrokenRules)
                throw new EasySwitchException(ruleValidNeuronID.RulesBroken.ToString());

            var settings = this.LnsServer.Network.Settings;

            log.Debug("App Device - Add / Find an existing XIF interface (FileName: {0}, Location: {1}",
                settings.FileNameXifWithoutExtension, settings.FullPathToXif);

            var deviceTemplate = LnsServer.Network.DeviceTemplateAdd(
                settings.FileNameXifWithoutExtension, settings.FullPathToXif);

            log.Debug("App Device - XIF process - Completed");

            log.Debug("App Device - Compare programID of (NeuronID: {0}, ProgramID: {1})", neuronId, programId);
            // Equals here is an exact, case-sensitive comparison, so the same ID written in lower
            // case takes the other branch.
            if (programId != null && programId.Equals("9FFFFA2200061100"))
            {
                reloadFirmware = false;
                log.Debug("App Device - Adding device (NeuronID: {0}, ProgramID: {1}) without uploading APB file", neuronId, programId);
            }
            else
            {
                reloadFirmware = settings.ReloadFirmware;
                log.Debug("App Device - Adding device (NeuronId: {0}) and uploading APB file / linking with XIF Interface", neuronId);
            }

            LnsServer.Network.AppDeviceAdd(neuronId, neuronId,
                        deviceTemplate, reloadFirmware);

            log.Debug("App Device - APB process - Completed", neuronId);
        }

        /// <summary>
        /// Only portId 1 selects the port B status point; every other value reads port A. Port is
        /// set by casting portId directly to PortSelectionList.
        /// </summary>
        public EasySwitchPortApplied ReadOutDataPoints(string neuronId, int portId)
        {
            string portDataToRead = EASYPORT_PORTA_Status;
            if (portId.Equals(1))
            {
                portDataToRead = EASYPORT_PORTB_Status;
            }

            string rawOut = this.LnsServer.Network.AppDeviceReadData(neuronId, portDataToRead);
            log.Debug("_lnsServer.ReadData(neuronId[{0}], portDataToRead[{1}]) = {2}", neuronId, portDataToRead, rawOut);

            var returnValue = new EasySwitchPortApplied();
            returnValue.NeuronID = neuronId;
            returnValue.Port = (PortSelectionList)portId;
            returnValue.SetFormattedValue_Status(rawOut);

            return returnValue;
        }

        /// <summary>
        /// Resets one device found in the current network by neuron ID, and throws an
        /// OpenLnsException when no such device is found.
        /// </summary>
        public void Reset(string neuronId)
        {
            var device = this.LnsServer.Network.AppDeviceFind(neuronId);
            if (device != null)
            {
                device.Reset();
            }
            else
            {
                throw new OpenLnsException("Device: {0} - cound not be found.", neuronId);
            }
        }

        /// <summary>
        /// Sets ActionRequired on each discovered device by matching it against the installed
        /// devices in DeviceList. A device with no match needs adding, an APB upload and
        /// commissioning. A match with the same program ID needs nothing if it is commissioned, and
        /// commissioning otherwise. A match with a different program ID needs an upload and
        /// commissioning. A match also copies the installed device's Commissioned and Online flags
        /// onto the discovered one.
        /// </summary>
        public void EstablishKnownDevices(DeviceDiscoveredResponse completedResponse)
        {
            if (completedResponse.HasDeviceFoundList == false)
                return;

            // Find discovered device within the installed list.
            // Based on Existing use case.
            foreach (var device in completedResponse.DeviceFoundList)
            {
                // An installed device matches when its neuron ID contains the discovered neuron ID
                // anywhere, ignoring case, and the first match wins. For example, installed ABC123
                // matches a discovered abc123, and also a discovered ABC.
                var found = completedResponse.DeviceList
                    .Where(s => s.NeuronId.IndexOf(device.NeuronId, StringComparison.OrdinalIgnoreCase) > -1)
                    .FirstOrDefault();

                if (found == null)
                {
                    device.ActionRequired = DeviceActionRequiredType.AddToOpenLns | DeviceActionRequiredType.UploadApbFile | DeviceActionRequiredType.Commission;
                }
                else
                {
                    device.Commissioned = found.Commissioned;
                    device.Online = found.Online;

                    // Program IDs are trimmed, the trimmed values are stored back on the device,
                    // and the comparison ignores case, so "0A1 " and "0a1" count as equal.
                    device.ProgrammId = device.ProgrammId.Trim();
                    device.ProgrammIdExisting = found.ProgrammId.Trim();

                    if (device.ProgrammId.Equals(device.ProgrammIdExisting,StringComparison.OrdinalIgnoreCase))
                    {
                        if (device.Commissioned)
                        {
                            device.ActionRequired = DeviceActionRequiredType.DoNothing;
                        }
                        else
                        {
                            device.ActionRequired = DeviceActionRequiredType.Commission;
                        }
                    }
                    else
                    {
                        device.ActionRequired = DeviceActionRequiredType.UploadApbFile | DeviceActionRequiredType.Commission;
                    }
                }
            }
        }
    }
}
