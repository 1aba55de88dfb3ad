/*
 * Wraps the LNS object server: creates it, opens it with local flags, selects a network interface,
 * and holds the current OpenLnsNetwork. The order of use is Create, then Open, then NetworkCreate
 * or NetworkSet; NetworkSet also binds the interface named in the network settings. After that,
 * the device list methods delegate to Network. UpdateXif and both ReaddDevices overloads remove
 * the network, build a new one from the settings, load a device template from the XIF path and add
 * the devices back one at a time. They raise progress events through the settings and mark the
 * server busy until their finally block runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Echelon.LNS.Interop;

using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Response;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Data.OpenLNS
{
    public class OpenLnsServer : OpenLnsBase, IDisposable
    {
        /// <summary>
        /// Chooses which of the two flag values below Open writes to LcaObjectServer.Flags; while
        /// this is false, Open uses lcaFlagsUseNSI (0x20).
        /// </summary>
        private readonly bool useAsyncMethods = false;
        public LcaObjectServer LcaObjectServer { get; private set; }
        /// <summary>
        /// Recomputed from whether LcaObjectServer is non-null, both at the end of Create and in
        /// the finally block of Close.
        /// </summary>
        public bool Created { get; private set; }
        private Int16 lcaFlagsUseNSI = 0x20;
        private Int16 lcaFlagsDirectCallback = 0x0400;
        public OpenLnsServer()
        {
        }
        public void Dispose()
        {
            Close();
        }
        /// <summary>
        /// The server object is built only once, and later calls reuse the existing instance. Any
        /// exception during construction is reported through EventError and leaves Created false;
        /// it is not passed to the caller.
        /// </summary>
        public void Create()
        {
            try
            {
                if (LcaObjectServer == null)
                {
                    log.Debug("Attempting to creating LcaObjectServer");
                    LcaObjectServer = new LcaObjectServer();
                    EventInfo("LcaObjectServer Created");
                }
                Created = (LcaObjectServer != null);
                log.Debug("Available and running");
            }
            catch (Exception e)
            {
                Created = false;
                EventError("OpenLNS Object Server - Echelon LNSOpen server is unavailable or not installed");
                EventError(e.Message);
            }
        }
        /// <summary>
        /// Closes Network first, then the object server, then releases the COM reference and nulls
        /// the property, so a later Create builds a new server. Errors are reported and not
        /// rethrown, and the finally block sets Created from whatever state was reached.
        /// </summary>
        public void Close()
        {
            try
            {
                if (Network != null)
                {
                    Network.Close();
                }

                EventInfo("Closing down LcaObjectServer");
                if (LcaObjectServer != null)
                {
                    LcaObjectServer.Close();
                    Marshal.ReleaseComObject(LcaObjectServer);
                    LcaObjectServer = null;
                }
                EventInfo("CLOSED");
            }
            catch (Exception e)
            {
                EventError("OpenLNS Object Server - Echelon LNSOpen server failed to close, see error messag for more details");
                EventError(e.Message);
            }
            finally
            {
                Created = (LcaObjectServer != null);
            }
        }
        /// <summary>
        /// Unlike Close, this keeps the LcaObjectServer reference, does not release it and catches
        /// no exceptions, so Created stays true afterwards.
        /// </summary>
        public void Disconnect()
        {
            EventInfo("OpenLNS Object Server is Disconnecting");
            if (Network != null)
            {
                Network.Close();
            }

            EventInfo("Closing down LcaObjectServer");
            if (LcaObjectServer != null)
            {
                LcaObjectServer.Close();
            }
            EventInfo("DISCONNECTED");
        }
        /// <summary>
        /// Create must have set LcaObjectServer first, because it is used here directly. RemoteFlag
        /// and Flags are assigned before Open so the server opens with them.
        /// </summary>
        public void Open()
        {
            if (!Opened)
            {
                log.Debug("OPENING connection with LcaObjectServer");
                LcaObjectServer.RemoteFlag = false;
                LcaObjectServer.Flags = useAsyncMethods ? lcaFlagsDirectCallback : lcaFlagsUseNSI;
                LcaObjectServer.Open();
                EventInfo("OPENED");
                return;
            }
            log.Debug("Already OPENED");
        }
        /// <summary>
        /// False when no server object exists; otherwise it reports the server's own IsOpen.
        /// </summary>
        public bool Opened { get { if (LcaObjectServer == null) { return false; } return LcaObjectServer.IsOpen; } }
        /// <summary>
        /// Rejects blank names. It then finds the interface by substring and throws if nothing
        /// matches; on a match it becomes the server's ActiveRemoteNI.
        /// </summary>
        public void ConnectToNetworkInterface(string networkInterface)
        {
            if (String.IsNullOrWhiteSpace(networkInterface))
            {
                throw new OpenLnsException("Network Interface Channel name must be supplied.  eg. LON1, LON2, etc.");
            }
            log.Debug("Setting reference to network interface: '{0}'.", networkInterface);
            var lcaNetworkInterface = NetworkInterfaceFind(networkInterface);

            if (lcaNetworkInterface == null)
            {
                throw new OpenLnsException("Please plug in the network interface (USB Dongle), it should be registered as '{0}.", networkInterface);
            }
            this.LcaObjectServer.ActiveRemoteNI = lcaNetworkInterface;
        }
        /// <summary>
        /// The interface collection is indexed from 1, so the loop runs from 1 to Count inclusive.
        /// Matching is a case-insensitive substring test and the first match in collection order
        /// wins; for example "lon1" matches a name "LON1" and would also match "LON10". Returns
        /// null when nothing matches or the collection is empty.
        /// </summary>
        public LcaNetworkInterface NetworkInterfaceFind(string name)
        {
            LcaNetworkInterfaces iteminterfaces = this.LcaObjectServer.NetworkInterfaces;
            int totItf = iteminterfaces.Count;
            for (int i = 1; i < (totItf + 1); i++)
            {
                LcaNetworkInterface itf = iteminterfaces[i];
                if (itf.Name.IndexOf(name, System.StringComparison.OrdinalIgnoreCase) > -1)
                {
                    return itf;
                }
            }
            return null;
        }
        /// <summary>
        /// Walks the same 1-based collection and returns every interface name in collection order.
        /// </summary>
        public List<string> NetworkInterfaceList()
        {
            List<string> arrayValues = new List<string>();
            LcaNetworkInterfaces iteminterfaces = this.LcaObjectServer.NetworkInterfaces;
            int totItf = iteminterfaces.Count;
            for (int i = 1; i < (totItf + 1); i++)
            {
                LcaNetworkInterface itf = iteminterfaces[i];
                arrayValues.Add(itf.Name);
            }
            return arrayValues;
        }
        public OpenLnsNetwork Network { get; private set; }
        /// <summary>
        /// Network is assigned before the interface lookup. If the lookup throws, Network still
        /// holds the new object, but ActiveRemoteNI is not changed.
        /// </summary>
        public void NetworkSet(OpenLnsNetwork network)
        {
            if (network == null)
            {
                throw new OpenLnsException("OpenLNSNetwork object must not be null.");
            }
            Network = network;
            ConnectToNetworkInterface(network.Settings.NetworkInterfaceChannel);
        }
        public bool NetworkIsAvailable { get { return (Network != null); } }
        /// <summary>
        /// When no network is set, this and the two Discovered methods return an empty list instead
        /// of throwing.
        /// </summary>
        public List<OpenLnsDevice> CompleteNeuronIdList()
        {
            if (Network == null)
            {
                return new List<OpenLnsDevice>();
            }
            return Network.AppDeviceBuildList(Network.AppDeviceList());
        }
        public List<OpenLnsDevice> DiscoveredDeviceUninstalledList()
        {
            if (Network == null)
            {
                return new List<OpenLnsDevice>();
            }
            // A null subsystem from the network also produces an empty list.
            LcaSubsystem subsystem = Network.DiscoveredUninstalledList();
            if (subsystem == null)
            {
                return new List<OpenLnsDevice>();
            }
            List<OpenLnsDevice> arrayValues = Network.AppDeviceBuildList(subsystem.AppDevices);
            // Every device built from the uninstalled subsystem is flagged as uninstalled before
            // it is returned.
            arrayValues.ForEach(item => item.Uninstalled = true);
            return arrayValues;
        }
        public List<OpenLnsDevice> DiscoveredDeviceInstalledList()
        {
            if (Network == null)
            {
                return new List<OpenLnsDevice>();
            }
            LcaSubsystem subsystem = Network.DiscoveredInstalledList();
            if (subsystem == null)
            {
                return new List<OpenLnsDevice>();
            }
            return Network.AppDeviceBuildList(subsystem.AppDevices);
        }
        /// <summary>
        /// Uses Network without a null check, so a network must be set first. It builds view models
        /// for the power-line devices. If the network reports any program IDs, only devices whose
        /// ProgrammId is in that list are kept; for example, IDs {A} with devices A, B, A leave two
        /// devices. An empty ID list returns all devices.
        /// </summary>
        public List<OpenLnsDevice> DeviceListAll()
        {
            var powerLineDeviceList = Network.AppDevicePowerLineList();
            var arrayValues = Network.AppDeviceBuildList(powerLineDeviceList);

            var programIdList = Network.GetProgramIdList();
            if (programIdList.Count > 0)
            {
                arrayValues = arrayValues.Where(w => programIdList.Contains(w.ProgrammId)).ToList();
            }

            return arrayValues;
        }
        /// <summary>
        /// Network is assigned here and again inside NetworkSet. The settings must name a
        /// NetworkInterfaceChannel, or NetworkSet throws.
        /// </summary>
        public OpenLnsNetwork NetworkCreate(OpenLnsSettings openLnsSettings)
        {
            Network = new OpenLnsNetwork(LcaObjectServer, openLnsSettings);
            NetworkSet(Network);
            return Network;
        }
        public void UpdateXif(OpenLnsSettings settings)
        {
            // The busy flag is set before the try block and cleared in finally, along with the
            // Completed event, even when a step throws. Exceptions outside the per-device loop
            // still reach the caller.
            LcaServerBusyStatus(true);
            try
            {
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.Starting));

                EventInfo("Update Xif - process to update XIF and APB files... STARTED");
                // The device list is read before Network.Remove, so it holds the old network's
                // devices, which are added back below.
                var neuronIdList = DeviceListAll();
                EventInfo("Update Xif - Devices found: {0}", neuronIdList.Count);

                foreach (var item in neuronIdList)
                {
                    EventInfo("Update Xif - NeuronID: {0} | ProgrammID: {1}", item.NeuronId, item.ProgrammId);
                }
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.NetworkRemove));
                Network.Remove();

                // The new network uses the same object server. NetworkSet rebinds the interface
                // before Init is called.
                var network = new OpenLnsNetwork(LcaObjectServer, settings);
                NetworkSet(network);
                network.Init();
                //
                // Because we are recreating the Network object, we have to reconnect back to the NetworkInterface as well
                //
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.NetworkRecreated));
                // One template is loaded from the XIF file and used for every device added below.
                LcaDeviceTemplate deviceTemplate = network.DeviceTemplateAdd(settings.FileNameXifWithoutExtension, settings.FullPathToXif);
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.XifLoaded));

                foreach (var item in neuronIdList)
                {
                    string neuronId = item.NeuronId;
                    try
                    {
                        EventInfo("Update Xif - Update APB file with NeuronID: {0}", neuronId);
                        // The neuron ID is passed as both of the first two arguments, and
                        // settings.ReloadFirmware applies to every device. A failure on one device
                        // is logged and the loop continues.
                        network.AppDeviceAdd(neuronId, neuronId, deviceTemplate, settings.ReloadFirmware);
                    }
                    catch (Exception e)
                    {
                        EventError("Failure to update device with NeuronID: {0} - Error: {1}", neuronId, e.Message);
                    }
                }
                log.Info("Update Xif - Updating of XIF and APB files... FINISHED");
            }
            finally
            {
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.Completed));
                LcaServerBusyStatus(false);
            }
        }
        /// <summary>
        /// Follows the same sequence as UpdateXif but adds the caller's neuron IDs instead of
        /// reading the device list. Here the NetworkRemove event is raised after Remove, while
        /// UpdateXif raises it before.
        /// </summary>
        public void ReaddDevices(OpenLnsSettings settings, List<string> neuronIdList)
        {
            LcaServerBusyStatus(true);
            try
            {
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.Starting));

                EventInfo("Reloading Network - process remove, recreates, reloads XIF and APB files... STARTED");
                // Requires Network to be set, since it is removed without a check.
                Network.Remove();
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.NetworkRemove));

                var network = new OpenLnsNetwork(LcaObjectServer, settings);
                NetworkSet(network);

                network.Init();
                //
                // Because we are recreating the Network object, we have to reconnect back to the NetworkInterface as well
                //
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.NetworkRecreated));
                LcaDeviceTemplate deviceTemplate = network.DeviceTemplateAdd(settings.FileNameXifWithoutExtension, settings.FullPathToXif);

                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.XifLoaded));
                foreach (var neuronId in neuronIdList)
                {
                    try
                    {
                        EventInfo("Readding device - Checking / Updating Xif, Then reuploading APB file with NeuronID: {0}", neuronId);
                        network.AppDeviceAdd(neuronId, neuronId, deviceTemplate, settings.ReloadFirmware);
                    }
                    catch (Exception e)
                    {
                        EventError("Failure to add device with NeuronID: {0} - Error: {1}", neuronId, e.Message);
                    }
                }
                log.Info("Reloading Network - process remove, recreates, reloads XIF and APB files... FINISHED");
            }
            finally
            {
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.Completed));
                LcaServerBusyStatus(false);
            }
        }
        /// <summary>
        /// Same sequence as the list overload, but each register item supplies its own NeuronId and
        /// its own flag.
        /// </summary>
        public void ReaddDevices(OpenLnsSettings settings, OpenLnsItemRegisterCollection itemRegister)
        {
            LcaServerBusyStatus(true);
            try
            {
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.Starting));

                EventInfo("Reloading Network - process remove, recreates, reloads XIF and APB files... STARTED");
                Network.Remove();
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.NetworkRemove));

                var network = new OpenLnsNetwork(LcaObjectServer, settings);
                NetworkSet(network);

                network.Init();
                //
                // Because we are recreating the Network object, we have to reconnect back to the NetworkInterface as well
                //
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.NetworkRecreated));
                LcaDeviceTemplate deviceTemplate = network.DeviceTemplateAdd(settings.FileNameXifWithoutExtension, settings.FullPathToXif);

                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.XifLoaded));
                foreach (var item in itemRegister.ItemRegisterList)
                {
                    try
                    {
                        EventInfo("Readding device - NeuronID: {0}, checked and device has no existing programId: {1} (only re-uploading APB file when TRUE).", item.NeuronId, item.HasNoProgramId);
                        // HasNoProgramId is passed where the other methods pass
                        // settings.ReloadFirmware, so only items with no existing program ID get
                        // true.
                        network.AppDeviceAdd(item.NeuronId, item.NeuronId, deviceTemplate, item.HasNoProgramId);
                    }
                    catch (Exception e)
                    {
                        EventError("Failure to add device with NeuronID: {0} - Error: {1}", item.NeuronId, e.Message);
                    }
                }
                log.Info("Reloading Network - process remove, recreates, reloads XIF and APB files... FINISHED");
            }
            finally
            {
                settings.RaiseAnEvent(new DeviceCommonProcessResponse(DeviceStepStatusType.Completed));
                LcaServerBusyStatus(false);
            }
        }
    }
}
