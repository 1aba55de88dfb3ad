/*
 * Manages one LonWorks network through the Echelon LNS COM object server: its first system, a
 * named subsystem, the application devices in that subsystem keyed by Neuron ID, and one device
 * template imported from an XIF file. Start must run first. It creates and opens the object
 * server, binds the configured network interface, finds or creates and opens the network, opens
 * system 1 and then loads the subsystem, caching each object in fields that the other methods read
 * through properties. Many device and template methods first check the LnsSmartServerIsAvailable
 * flag, which the availability check sets and Stop clears. DeleteNetwork unregisters the network
 * and deletes its folder.
 */
using DRASANEX.CrossCutter;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Properties;
using DRASANEX.Domain.ViewModels.DBTables;
using Echelon.LNS.Interop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRASANEX.Data
{
    public class EchelonOpenLnsServer
    {
        LogService _log;

        /// <summary>
        /// Loads configuration once per instance. The interface name comes from the database
        /// settings, falling back to "LON1" when the settings or their LonInterface are null. The
        /// template folder and the XIF and APB file names come from the application settings. These
        /// constructor assignments run after the field initializers, so they replace the
        /// initializer values.
        /// </summary>
        public EchelonOpenLnsServer()
        {
            _log = new LogService(this.GetType());

            UploadAPBFileWhenAddingDevice = false;

            LnsSmartServerIsAvailable = false;

            // Fetched once here. The null checks below decide between the stored interface name
            // and the fallback.
            DBTableSystemSettings _dbTableSystemSettings = SystemSettings.getDBTableSystemSettings();

            if (_dbTableSystemSettings != null && _dbTableSystemSettings.LonInterface != null)
            {
                CONST_NETWORKINTERFACE_LON1 = _dbTableSystemSettings.LonInterface;
            }
            else
            {
                CONST_NETWORKINTERFACE_LON1 = "LON1";
            }

            CONST_TEMPLATE_LOCATION = Settings.Default.Template_Location;

            CONST_FILENAME_XIF = Settings.Default.FileName_XIF;

            CONST_FILENAME_APB = Settings.Default.FileName_APB;
        }

        /// <summary>
        /// The chained call to this() runs first, so all configuration is loaded before the network
        /// name and database path replace the field defaults.
        /// </summary>
        public EchelonOpenLnsServer(string networkName, string networkPath) : this()
        {
            CONST_NETWORK_NAME = networkName;

            CONST_NETWORK_PATH = networkPath;
        }

        /// <summary>
        /// Optional Windows event log. Every write to it is guarded by a null check, so without
        /// SetSystemLogging messages go only to _log.
        /// </summary>
        private EventLog _systemLog;

        public void SetSystemLogging(EventLog systemLog)
        {
            _systemLog = systemLog;
        }

        #region Privates

        /// <summary>
        /// Option value passed to LoadEx both when a new device is loaded and when an existing
        /// device is reloaded during an XIF upgrade.
        /// </summary>
        private readonly int _lcaLoadOptionsNone = 0;

        /// <summary>
        /// Created lazily by IsEchelonLnsServerAvailable and released and nulled by Stop, so the
        /// next availability check builds a fresh instance.
        /// </summary>
        private LcaObjectServer _lcaObjectServer;

        private LcaSystem _theSystem;
        private LcaSubsystem _powerlineSystem;
        private LcaAppDevices _powerLineAppDevices;

        private LcaDeviceTemplate _obnoNiaTemplate;

        /// <summary>
        /// The constructor always reassigns this field, so this initializer value is only in effect
        /// until the constructor body runs.
        /// </summary>
        private readonly string CONST_NETWORKINTERFACE_LON1 = SystemSettings.getDBTableSystemSettings() != null ? SystemSettings.getDBTableSystemSettings().LonInterface : "LON1";

        private readonly string CONST_NETWORK_NAME = "EANetwork";
        private readonly string CONST_NETWORK_PATH = @"C:\ObnoNia\NetworkV2";

        /// <summary>
        /// Assigned to the object server's Flags before Open.
        /// </summary>
        private readonly short _lcaFlagsUseNSI = 32;

        /// <summary>
        /// Program type passed when a new device template is added to the template library.
        /// </summary>
        private readonly short _lcaProgramTypeXif = 1;

        private readonly string CONST_FILENAME_XIF = "EasySwitch.xif";
        private readonly string CONST_TEMPLATE_LOCATION = @"C:\Users\Public\Documents\LonWorks\Import\ObnoNia";
        private readonly string CONST_TEMPLATE_NAME = "EasySwitch";
        private readonly string CONST_SYSTEM_NAME = "PowerLine";
        private readonly string CONST_FILENAME_APB = "EasySwitch.apb";

        /// <summary>
        /// Set to false when Start begins network setup and to true only after the subsystem has
        /// loaded. Stop does not reset it.
        /// </summary>
        public bool IsNetworkOpen;

        /// <summary>
        /// Flag passed to CommissionEx in both commissioning paths, new devices and upgraded ones.
        /// </summary>
        private readonly int _lcaCommissionFlagPropagateUpdates = 0x1;

        /// <summary>
        /// State and priority assigned to a device only after its commissioning transaction has
        /// been committed.
        /// </summary>
        private readonly short _lcaStateCnfgOnline = 4;

        private readonly short DevicePriority = 255;

        #endregion Privates

        #region Properties

        /// <summary>
        /// These properties return the cached COM objects and stay null until Start reaches the
        /// matching step.
        /// </summary>
        public LcaSystem TheSystem
        {
            get
            {
                return _theSystem;
            }
        }

        public LcaSubsystem PowerlineSystem
        {
            get
            {
                return _powerlineSystem;
            }
        }

        public LcaAppDevices PowerLineAppDevices
        {
            get
            {
                return _powerLineAppDevices;
            }
        }

        public LcaDeviceTemplate ObnoNiaTemplate
        {
            get { return _obnoNiaTemplate; }
        }

        /// <summary>
        /// False after construction and after Stop. checkIfServerAvailable throws when it is false.
        /// </summary>
        public bool LnsSmartServerIsAvailable
        {
            get; set;
        }

        /// <summary>
        /// Creates the object server only when none is cached, then reuses it. A successful
        /// construction leaves a non-null reference, so the flag becomes true; a failed one is
        /// logged and sets the flag to false instead of throwing. Callers therefore read the flag
        /// or the field rather than catching.
        /// </summary>
        public void IsEchelonLnsServerAvailable()
        {
            _log.Debug($"Start - Checking if server is available.");
            try
            {
                if (_lcaObjectServer == null)
                {
                    _lcaObjectServer = new LcaObjectServer();
                }
                LnsSmartServerIsAvailable = (_lcaObjectServer != null);
            }
            catch (Exception ex)
            {
                LnsSmartServerIsAvailable = false;

                _log.Info("Echelon LNSOpen server is unable or not installed.");
                _log.Error(ex);
            }
            finally
            {
                _log.Debug($"Finished - Checking if server is available.");
            }
        }

        #endregion Properties

        /// <summary>
        /// Each step depends on the objects produced by the step before it: server, interface,
        /// network, system, subsystem. Any exception in the outer try is logged and followed by
        /// Stop, so a failed start releases the server and clears the availability flag instead of
        /// throwing. Callers learn the outcome from IsNetworkOpen or IsStarted.
        /// </summary>
        public void Start()
        {
            try
            {
                _log.Debug($"Starting - Process to initalise: LcaObjectServer.");

                IsEchelonLnsServerAvailable();

                // The field is null here only when constructing the server threw during the
                // availability check.
                if (_lcaObjectServer == null)
                {
                    _log.Info($"The LcaObjectServer failed to start or initalised.  The 'Start' process has be stopped due to this condition.");
                    return;
                }

                // Skipping Open for an already open server lets Start be called again on the same
                // instance.
                if (!_lcaObjectServer.IsOpen)
                {
                    _log.Debug($"Opening server.");

                    // Both settings are assigned before Open so that the open call uses them.
                    _lcaObjectServer.RemoteFlag = false;
                    _lcaObjectServer.Flags = _lcaFlagsUseNSI;
                    _lcaObjectServer.Open();
                }
                else
                {
                    _log.Debug($"Server is already open.");
                }

                // Set up Network Interface
                _log.Debug("Object server - connecting to network interface: '{0}'.", CONST_NETWORKINTERFACE_LON1);

                LcaNetworkInterfaces networkInterfaces = _lcaObjectServer.NetworkInterfaces;

                // Looked up by name. An unknown interface name throws into the outer catch, which
                // stops the server.
                LcaNetworkInterface networkInterface = networkInterfaces[CONST_NETWORKINTERFACE_LON1];

                _lcaObjectServer.ActiveRemoteNI = networkInterface;

                // Set up  network

                LcaNetworks networks = _lcaObjectServer.Networks;

                // Diagnostic only: logs the name, path and open state of every registered network.
                printOutNetworkAvailable(networks);

                LcaNetwork network = null;

                IsNetworkOpen = false;

                string networkDescription = string.Format("LNS Network '{0}'", CONST_NETWORK_NAME);

                try
                {
                    _log.Debug("Find existing {0}.", networkDescription);

                    // A missing network shows up as an exception. It is logged and swallowed so
                    // that network stays null and the code below creates it.
                    network = networks[CONST_NETWORK_NAME];
                }
                catch (Exception ex)
                {
                    string exceptionMessage = string.Format("Could not finding {0}, error message: {1}. Will trying creating network.", networkDescription, ex.Message);
                    _log.Error(exceptionMessage);

                    if (_systemLog != null)
                    {
                        _systemLog.WriteEntry(exceptionMessage, EventLogEntryType.Error);
                    }
                }

                if (network == null)
                {
                    // add the new network
                    try
                    {
                        string logNetwork = $"Adding network: '{CONST_NETWORK_NAME}', path: {CONST_NETWORK_PATH}";
                        _log.Debug(logNetwork);

                        if (_systemLog != null)
                        {
                            _systemLog.WriteEntry(logNetwork, EventLogEntryType.Information);
                        }

                        // A failed creation is logged and rethrown, so it reaches the outer catch
                        // and Stop runs.
                        network = networks.Add(CONST_NETWORK_NAME, CONST_NETWORK_PATH, true);
                    }
                    catch (Exception ex)
                    {
                        string exceptionMessage = string.Format("{0}", ex.Message);

                        if (_systemLog != null)
                        {
                            _systemLog.WriteEntry(exceptionMessage, EventLogEntryType.Error);
                        }

                        _log.Error("Network could not be found... stopping process, error details: {0}",  exceptionMessage);
                        throw;
                    }
                }

                if (!network.IsOpen)
                {
                    _log.Debug("Opening network.");
                    network.Open();
                }
                else
                {
                    _log.Debug("Network is already open.");
                }

                _log.Debug("Opening system number 1 (this is default).");
                LcaSystems systems = network.Systems;

                // The systems collection is indexed from 1, so this takes the first system.
                _theSystem = systems[1];

                _log.Debug("System, setting network interface - so management mode can be set.");

                // The service device gets the same interface that was made active on the server,
                // and this happens before the system is opened.
                LcaNetworkServiceDevice networkServiceDevice = TheSystem.NetworkServiceDevice;
                networkServiceDevice.NetworkInterface = networkInterface;

                if (!TheSystem.IsOpen)
                {
                    _log.Debug("Opening System.");
                    TheSystem.Open();
                }
                else
                {
                    _log.Debug("System is already open.");
                }

                _log.Debug("Change system management mode: 0.");

                _theSystem.MgmtMode = Convert.ToInt16(0);

                // Requires _theSystem to be set. It fills _powerlineSystem and
                // _powerLineAppDevices, which every device method reads.
                LoadPowerlineSystem();

                _log.Debug("InstallOptions: {0}, DomainID: {1}", _theSystem.InstallOptions, _theSystem.DomainId);

                IsNetworkOpen = true;
            }
            catch (Exception ex)
            {
                // A message containing "#39" only adds an informational hint about the USB
                // interface. The error itself is logged for every exception.
                if (ex.Message.Contains("#39"))
                {
                    _log.Info("The USB dongle is not connected to the computer.  Pug in the Echeclon PL20-N device to your USB port and try again.");
                }

                _log.Error(ex);

                Stop();
            }
            finally
            {
                _log.Debug($"Finished - Process to initalise: LcaObjectServer.");
            }
        }

        /// <summary>
        /// Closes and releases the COM server and nulls the reference. It touches only the server
        /// and the availability flag; the cached system, subsystem, device collection and template
        /// fields keep their values. The finally block clears the flag even when Close throws, but
        /// that exception still propagates.
        /// </summary>
        public void Stop()
        {
            try
            {
                _log.Debug($"Closing down - LNS Server.");

                if (_lcaObjectServer != null)
                {
                    _lcaObjectServer.Close();
                    Marshal.ReleaseComObject(_lcaObjectServer);
                    _lcaObjectServer = null;
                }

                _log.Debug($"Completed.");

                if (_systemLog != null)
                {
                    _systemLog.WriteEntry("LNS Server Stopped.");
                }
            }
            finally
            {
                LnsSmartServerIsAvailable = false;
            }
        }

        /// <summary>
        /// Reports the server's own open state and ignores the availability flag and the network
        /// state.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                if (_lcaObjectServer == null)
                {
                    return false;
                }

                return _lcaObjectServer.IsOpen;
            }
        }

        /// <summary>
        /// Defaults to the configured template folder joined with the configured XIF name. The
        /// arguments override the default only when both are non-blank; for example, a path with a
        /// null file name still uses the default.
        /// </summary>
        private string getXifTempleteFullyQualifiedPath(string path, string fileNameXif)
        {
            _log.Debug("Using path/xif file name from app.config");

            string fullyQualifiedPath = System.IO.Path.Combine(CONST_TEMPLATE_LOCATION, CONST_FILENAME_XIF);

            if (!string.IsNullOrWhiteSpace(path) && !string.IsNullOrWhiteSpace(fileNameXif))
            {
                _log.Debug("Overriding path/xif - values passed.");

                fullyQualifiedPath = System.IO.Path.Combine(path, fileNameXif);
            }

            _log.Debug("Xif Path: {0}", fullyQualifiedPath);
            _log.Debug("Xif Name: {0}", CONST_TEMPLATE_NAME);

            return fullyQualifiedPath;
        }

        /// <summary>
        /// Makes sure the named template is cached in _obnoNiaTemplate. An existing template is
        /// reused; otherwise one is added and the XIF is imported. The update and neuronId
        /// arguments are only logged. Errors from the lookup or the import are logged and rethrown
        /// to the caller.
        /// </summary>
        public void SetXIF(bool update, string neuronId, string path, string fileNameXif)
        {
            try
            {
                _log.Debug($"Start - SetXIF file to load/update to switch.");
                _log.Debug("Params; Update:'{0}' | Path:'{1}' | FileNameXif:'{2}'", update, path, fileNameXif);

                // Throws before TheSystem is touched when the server was never found available.
                checkIfServerAvailable();

                LcaTemplateLibrary templateLibrary = TheSystem.TemplateLibrary;

                LcaDeviceTemplates deviceTemplateList = templateLibrary.DeviceTemplates;

                try
                {
                    _log.Debug("deviceTemplateList.Count = {0}.", deviceTemplateList.Count);

                    // An empty library skips the search and goes straight to adding the template.
                    if (deviceTemplateList.Count > 0)
                    {
                        if (deviceTemplateExists(deviceTemplateList) == true)
                        {
                            _log.Debug("Checking if this template exists: '{0}'.", CONST_TEMPLATE_NAME);

                            // The search above matches names by substring, while this indexer
                            // lookup uses the exact template name.
                            _obnoNiaTemplate = deviceTemplateList[CONST_TEMPLATE_NAME];

                            _log.Debug("Template Found.");
                        }
                        else
                        {
                            addDeviceTemplate(deviceTemplateList, path, fileNameXif);
                        }
                    }
                    else
                    {
                        addDeviceTemplate(deviceTemplateList, path, fileNameXif);
                    }
                }
                catch
                {
                    _log.Error("Error creating XIF.");
                    throw;
                }
            }
            finally
            {
                _log.Debug($"Finished - SetXIF file to load/update to switch.");
            }
        }

        /// <summary>
        /// The count plus one, combined with &lt;, gives an inclusive 1-based range; for example,
        /// Count 3 gives a limit of 4 and visits items 1, 2 and 3. A name matches when it contains
        /// the template name in any letter case, so "easyswitch v2" matches. The loop stops at the
        /// first match.
        /// </summary>
        private bool deviceTemplateExists(LcaDeviceTemplates deviceTemplateList)
        {
            _log.Debug("Checking if device template: {0} exists?", CONST_TEMPLATE_NAME);

            bool templateExists = false;

            int _templateCount = deviceTemplateList.Count + 1;

            for (int loop = 1; loop < _templateCount; loop++)
            {
                LcaDeviceTemplate deviceTemplate = deviceTemplateList[loop];
                string templateName = deviceTemplate.Name;

                _log.Debug("Device template name: {0}", templateName);

                if (templateName.IndexOf(CONST_TEMPLATE_NAME, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    _log.Debug("Device template matched.");

                    templateExists = true;
                    break;
                }
            }

            return templateExists;
        }

        /// <summary>
        /// The new template is cached in _obnoNiaTemplate before Import runs, so the field already
        /// points at it even if the import throws.
        /// </summary>
        private void addDeviceTemplate(LcaDeviceTemplates deviceTemplateList, string path, string fileNameXif)
        {
            _log.Debug("Adding device template into openLNS DB.");

            string fullyQualifiedPath = getXifTempleteFullyQualifiedPath(path, fileNameXif);

            _log.Debug("Creating a new template: '{0}', XIF: {1}.", CONST_TEMPLATE_NAME, _lcaProgramTypeXif);

            _obnoNiaTemplate = deviceTemplateList.Add(CONST_TEMPLATE_NAME, _lcaProgramTypeXif);

            _log.Debug("Template path: {0}", fullyQualifiedPath);
            _log.Debug("Import template into LNS Database.");

            _obnoNiaTemplate.Import(fullyQualifiedPath);

            _log.Debug("Template imported into LNS Database.");
        }

        /// <summary>
        /// Any exception from the lookup by name is treated as "not found", and the subsystem is
        /// created. An exception from Add propagates, because the finally block only logs.
        /// </summary>
        public void LoadPowerlineSystem()
        {
            _log.Debug($"Starting - Powerline system process.");

            LcaSubsystems subsystems = _theSystem.Subsystems;

            try
            {
                _log.Debug("Opening subsystem: {0}.", CONST_SYSTEM_NAME);

                _powerlineSystem = subsystems[CONST_SYSTEM_NAME];
            }
            catch
            {
                _log.Debug("Creating subsystem: {0}.", CONST_SYSTEM_NAME);

                _powerlineSystem = subsystems.Add(CONST_SYSTEM_NAME);
            }
            finally
            {
                _log.Debug($"Finished - Powerline system process.");
            }

            // Runs only when the subsystem was obtained. The device collection is cached from it
            // for the device methods.
            _powerLineAppDevices = PowerlineSystem.AppDevices;
        }

        /// <summary>
        /// False after construction. AddDevice sets it to true before testing it, so the image load
        /// in AddDevice runs on every call, and the flag stays true afterwards.
        /// </summary>
        public bool UploadAPBFileWhenAddingDevice { get; set; }

        /// <summary>
        /// Any exception from the Neuron ID lookup is treated as "not registered": the device is
        /// added, loaded and commissioned. Reads, writes and resets on an unknown ID therefore
        /// register that device. Failures in AddDevice propagate to the caller.
        /// </summary>
        public LcaAppDevice CheckDevice(string neuronId)
        {
            checkIfServerAvailable();

            LcaAppDevice appDevice = null;
            try
            {
                _log.Debug("Check Device - Check if neuronID: {0}, exists int DB?", neuronId);

                appDevice = PowerLineAppDevices.ItemByNeuronId(neuronId);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);

                // add it
                appDevice = AddDevice(neuronId);
            }

            return appDevice;
        }

        /// <summary>
        /// Uses whatever template SetXIF or another template lookup last cached. The device is
        /// added and given its Neuron ID and application image path, then loaded, then commissioned
        /// inside a system transaction. A commissioning failure cancels the transaction and
        /// rethrows.
        /// </summary>
        internal LcaAppDevice AddDevice(string neuronId, string imageAPB = null)
        {
            UploadAPBFileWhenAddingDevice = true;

            _log.Debug("Adding new device, neuronID: {0} into DB, using 'ObnoNiaTemplate' and 'Channel PL-20N'", neuronId);

            LcaAppDevice appDevice = PowerLineAppDevices.Add(neuronId, ObnoNiaTemplate, null, null);

            _log.Debug("Adding neuronID to device");

            appDevice.NeuronId = neuronId;

            // Only null selects the default image in the template folder. An empty string is used
            // as given.
            string appImagePath = imageAPB ?? Path.Combine(CONST_TEMPLATE_LOCATION, CONST_FILENAME_APB);

            _log.Debug("Setting application image path: {0}", appImagePath);

            appDevice.AppImagePath = appImagePath;

            if (UploadAPBFileWhenAddingDevice)
            {
                _log.Debug("Loading application image on to device... please wait.");

                DateTime start = DateTime.Now;

                // The load runs before any transaction is started, so a load failure propagates
                // with the device already added to the collection.
                appDevice.LoadEx(_lcaLoadOptionsNone);

                _log.Debug("Application image loaded - time taken was '{0}' secs.", DateTime.Now.Subtract(start).TotalSeconds);
            }

            try
            {
                _log.Debug("Commissioning device.");

                // The transaction wraps only CommissionEx. On failure the catch below cancels it
                // and rethrows.
                TheSystem.StartTransaction();

                _log.Debug("Calling to commission new device.... please wait.");

                DateTime start = DateTime.Now;
                appDevice.CommissionEx(_lcaCommissionFlagPropagateUpdates);

                TheSystem.CommitTransaction();

                _log.Debug("Commissioning completed - time taken was '{0}' secs.", DateTime.Now.Subtract(start).TotalSeconds);

                appDevice.State = _lcaStateCnfgOnline;
                appDevice.Priority = DevicePriority;

                _log.Debug("Device set to 'Online'.");

                _log.Debug("ShareMedia: {0}, DomainID: {1}, SubNodeID: {2}, NodeId: {3}", _theSystem.InstallOptions, _theSystem.DomainId, appDevice.SubnetId, appDevice.NodeId);
            }
            catch (Exception ex)
            {
                _log.Error("Error when commissioning: {0}.", ex.Message);
                TheSystem.CancelTransaction();
                throw;
            }

            return appDevice;
        }

        /// <summary>
        /// The indexer throws for an unknown Neuron ID, and that exception reaches the caller. The
        /// device is decommissioned before it is removed from the collection. RemoveXifTemplate
        /// then deletes the template only if no devices still use it.
        /// </summary>
        public void RemoveDevice(string neuronId)
        {
            checkIfServerAvailable();

            _log.Debug("Removing neuronID: {0}", neuronId);

            LcaAppDevice appDevice = PowerLineAppDevices[neuronId];
            appDevice.DeCommission();

            PowerLineAppDevices.Remove(neuronId);

            _log.Debug("NeuronID: {0} - Removed from DB.", neuronId);

            RemoveXifTemplate();
        }

        /// <summary>
        /// Goes through CheckDevice, so an unregistered Neuron ID is added and commissioned first.
        /// The port string is looked up as a network variable's programmatic name, and its data
        /// point 0 is returned. Exceptions from the lookups propagate.
        /// </summary>
        public ILcaDataPoint GetDevicePortData(string neuronId, string port)
        {
            _log.Debug("GetDevicePortData:- Start - Get Device Port Data: NeuronID: {0}, Port: {1}", neuronId, port);

            checkIfServerAvailable();

            _log.Debug("GetDevicePortData:- Checking if Device exists.");

            LcaAppDevice appDevice = CheckDevice(neuronId);

            LcaInterface lcaInterface = appDevice.Interface;
            LcaNetworkVariables lcaNeVariables = lcaInterface.NetworkVariables;

            _log.Debug("GetDevicePortData:- Getting Network Variable by Port.");

            ILcaNetworkVariable lcaNeVariable = (ILcaNetworkVariable)lcaNeVariables.ItemByProgrammaticName(port);

            _log.Debug("GetDevicePortData:- Getting DataPoint(0).");

            ILcaDataPoint lcaDataPoint = (ILcaDataPoint)lcaNeVariable.GetDataPoint(0);

            _log.Debug("GetDevicePortData:- Returning DataPoint.");

            return lcaDataPoint;
        }

        public void WriteData(string neuronId, string ftpMemberName, string formattedValue)
        {
            _log.Debug("WriteData:- NeuronID: {0}, FtpMemberName: {1}, FormattedValue: {2}", neuronId, ftpMemberName, formattedValue);

            checkIfServerAvailable();

            _log.Debug("WriteData:- Getting ILcaDataPoint object.");

            ILcaDataPoint lcaDataPoint = GetDevicePortData(neuronId, ftpMemberName);

            _log.Debug("WriteData:- Setting 'FormattedValue to datapoint.");

            // When AutoWrite is set, this method relies on the assignment alone; otherwise it
            // calls Write explicitly.
            lcaDataPoint.FormattedValue = formattedValue;

            if (!lcaDataPoint.AutoWrite)
            {
                lcaDataPoint.Write();
            }

            _log.Info("Data written to NeuronID: {0}, FtpMemberName: {1}, FormattedValue: {2}", neuronId, ftpMemberName, formattedValue);
        }

        public string ReadData(string neuronId, string ftpMemberName)
        {
            checkIfServerAvailable();

            ILcaDataPoint lcaDataPoint = GetDevicePortData(neuronId, ftpMemberName);

            return (string)lcaDataPoint.FormattedValue;
        }

        /// <summary>
        /// Walks the cached device collection with 1-based indices up to Count. A device that
        /// cannot be read is logged and skipped, so the list can be shorter than the count. This
        /// method does not check server availability.
        /// </summary>
        public List<string> CompleteNeuronIdList()
        {
            List<string> listOfNeuronIds = new List<string>();
            LcaAppDevices lcaDevices = PowerLineAppDevices;

            int deviceCount = lcaDevices.Count;

            _log.Debug("Device count: {0}", deviceCount);

            for (int loop = 1; loop <= deviceCount; loop++)
            {
                try
                {
                    LcaAppDevice lcaDevice = (LcaAppDevice)lcaDevices.get__Item(loop);

                    listOfNeuronIds.Add(lcaDevice.NeuronId);
                }
                catch (Exception ex)
                {
                    _log.Info("Device at index[{0}] could not be accessed.", loop);
                    _log.Error("Error getting neuronID from device.  Error message: {0}", ex.Message);
                }
            }

            return listOfNeuronIds;
        }

        /// <summary>
        /// Checks only the flag, not whether the server or network is currently open.
        /// </summary>
        private void checkIfServerAvailable()
        {
            if (!LnsSmartServerIsAvailable)
            {
                throw new Exception("ObnoNia Server not available.");
            }
        }

        /// <summary>
        /// Removes the template only when no devices reference it. A failed lookup or removal is
        /// logged and swallowed. TheSystem is read before the try, so a failure there reaches the
        /// caller.
        /// </summary>
        public void RemoveXifTemplate()
        {
            LcaTemplateLibrary templateLibrary = TheSystem.TemplateLibrary;

            LcaDeviceTemplates deviceTemplateList = templateLibrary.DeviceTemplates;

            _log.Debug("Start - remove XIF when no devices remain.");
            try
            {
                _obnoNiaTemplate = deviceTemplateList[CONST_TEMPLATE_NAME];

                int count = ((LcaAppDevices)_obnoNiaTemplate.AppDevices).Count;

                if (count == 0)
                {
                    _log.Debug("Removing existing XIF template: {0}", CONST_TEMPLATE_NAME);

                    deviceTemplateList.Remove(CONST_TEMPLATE_NAME);
                }
                else
                {
                    _log.Debug("Thre are {0} devices still present on the network, so we can't remove this XIF template.", count);
                }
            }
            catch (Exception ex)
            {
                _log.Debug("Error thrown trying to remove template from system.  This is not a major error.");
                _log.Error(ex.Message);
            }
            finally
            {
                _log.Debug("Finish - remove XIF when no devices remain.");
            }
        }

        /// <summary>
        /// Re-imports the XIF into the existing template and resyncs it. Then, for each device
        /// using the template, it resyncs the device, upgrades it in a transaction, reloads its
        /// image and recommissions it in a second transaction. A non-zero upgrade result cancels
        /// and skips only that device. Any exception ends the whole loop and is logged without
        /// being rethrown.
        /// </summary>
        public void ReuploadXIfAndUpdateSystem(string path, string fileNameXif)
        {
            try
            {
                _log.Debug($"Start - Updating XIF file and resyncing to all currnetly used templates.");

                checkIfServerAvailable();

                LcaTemplateLibrary templateLibrary = TheSystem.TemplateLibrary;

                LcaDeviceTemplates deviceTemplateList = templateLibrary.DeviceTemplates;

                _log.Debug("Checking if this template exists: '{0}'.", CONST_TEMPLATE_NAME);
                // The template must already exist. A failed lookup goes straight to the outer
                // catch, so nothing is imported.
                _obnoNiaTemplate = deviceTemplateList[CONST_TEMPLATE_NAME];
                _log.Debug("Template Found.");

                string fullyQualifiedPath = getXifTempleteFullyQualifiedPath(path, fileNameXif);

                _log.Debug("Import template into LNS Database.");

                _obnoNiaTemplate.Import(fullyQualifiedPath);

                _log.Debug("Template imported into LNS Database.");

                _obnoNiaTemplate.ResyncToResources(0);

                LcaAppDevices lcaDevices = (LcaAppDevices)_obnoNiaTemplate.AppDevices;

                int devCount = lcaDevices.Count;

                if (devCount > 0)
                {
                    _log.Debug("Device is being upgraded... please be paitent...");

                    for (int loop = 1; loop <= devCount; loop++)
                    {
                        LcaAppDevice lcaDev = (LcaAppDevice)lcaDevices.get__Item(loop);

                        _log.Debug("Resync formating on device: '{0}' - Subnet: {1}, NodeId: {2}.", lcaDev.NeuronId, lcaDev.SubnetId, lcaDev.NodeId);

                        lcaDev.ResyncToTemplate(7);

                        _log.Debug("Resync formats completed.");

                        _log.Debug("Starting: Resync XIF with device.");

                        TheSystem.StartTransaction();

                        // The result is dynamic and compared with 0: zero commits, anything else
                        // is logged, cancelled and skipped.
                        dynamic ret = lcaDev.Upgrade(deviceTemplateList, 0);

                        if (ret == 0)
                        {
                            TheSystem.CommitTransaction();

                            _log.Debug("Completed: Resync XIF process.");
                        }
                        else
                        {
                            _log.Debug("Failure: Resync XIF failed because of this reason: {0}", ret);

                            TheSystem.CancelTransaction();

                            _log.Debug("Device upgrade stopped.");

                            continue;
                        }

                        _log.Debug("Starting - Reuploading device APB files.");

                        // The image reload runs between the two transactions and is not covered by
                        // either.
                        lcaDev.LoadEx(_lcaLoadOptionsNone);

                        _log.Debug("Finished - Reuploading device APB files.");

                        _log.Debug("Starting - Commissioning device.");

                        TheSystem.StartTransaction();

                        try
                        {
                            _log.Debug("Calling to commission existing device.... please wait.");

                            lcaDev.CommissionEx(_lcaCommissionFlagPropagateUpdates);
                        }
                        catch
                        {
                            TheSystem.CancelTransaction();
                            throw;
                        }

                        TheSystem.CommitTransaction();

                        _log.Debug("Finished - Commissioning device.");

                        lcaDev.State = _lcaStateCnfgOnline;

                        lcaDev.Priority = DevicePriority;

                        _log.Debug("Device set to 'Online'.");

                        _log.Debug("ShareMedia: {0}, DomainID: {1}, SubNodeID: {2}, NodeId: {3}", _theSystem.InstallOptions, _theSystem.DomainId, lcaDev.SubnetId, lcaDev.NodeId);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
            finally
            {
                _log.Debug($"Finished - Updating XIF file and resync process.");
            }
        }

        /// <summary>
        /// Relies on CheckDevice for the availability check, so resetting an unregistered Neuron ID
        /// first adds and commissions it.
        /// </summary>
        public void Reset(string neuronId)
        {
            _log.Debug("Reset called: checking if device exists. neuronId: {0}", neuronId);

            LcaAppDevice appDevice = CheckDevice(neuronId);

            _log.Debug("Reset - device found, calling reset.");

            appDevice.Reset();

            _log.Info("Reset called, neuronId: {0}", neuronId);
        }

        /// <summary>
        /// Diagnostic only. Uses the same inclusive 1-based range as deviceTemplateExists.
        /// </summary>
        private void printOutNetworkAvailable(LcaNetworks networkList)
        {
            int _validNetworkCount = networkList.Count + 1;

            _log.Debug("Networks.Count: {0}", networkList.Count);

            for (int loop = 1; loop < _validNetworkCount; loop++)
            {
                _log.Debug("Networks.Item[{0}]", loop);

                LcaNetwork network = networkList[loop];
                _log.Debug("Network Name: {0}", network.Name);

                _log.Debug("DatabasePath: {0}", network.DatabasePath);

                _log.Debug("IsOpen: {0}", network.IsOpen);
            }
        }

        /// <summary>
        /// When no devices use the template, the template is removed directly. Otherwise every
        /// Neuron ID is collected first and each device is then removed through RemoveDevice.
        /// Collecting first keeps the 1-based indexing stable, because removals would shift the
        /// collection while it is being walked. Each RemoveDevice call also runs RemoveXifTemplate,
        /// so the template is dropped once the last device is gone. The path arguments are not
        /// used, and errors are logged and swallowed.
        /// </summary>
        public void ApplyNewXifUpdate(string path, string fileNameXif)
        {
            LcaTemplateLibrary templateLibrary = TheSystem.TemplateLibrary;

            LcaDeviceTemplates deviceTemplateList = templateLibrary.DeviceTemplates;

            _log.Debug("Start - Apply new XIF to existing switches.");

            List<string> listOfDevices = new List<string>();

            try
            {
                _obnoNiaTemplate = deviceTemplateList[CONST_TEMPLATE_NAME];

                LcaAppDevices lcaDevices = (LcaAppDevices)_obnoNiaTemplate.AppDevices;

                int devCount = lcaDevices.Count;

                if (devCount == 0)
                {
                    _log.Debug("Removing existing XIF template: {0}", CONST_TEMPLATE_NAME);

                    deviceTemplateList.Remove(CONST_TEMPLATE_NAME);
                }
                else
                {
                    _log.Debug("Thre are {0} devices still present on the network, building list as devices need to be removed, so new XIF template can be applied...", devCount);

                    if (devCount > 0)
                    {
                        _log.Debug("Building list of existing devices registered, by neuronID");

                        for (int loop = 1; loop <= devCount; loop++)
                        {
                            LcaAppDevice lcaDev = (LcaAppDevice)lcaDevices.get__Item(loop);
                            string neuronId = lcaDev.NeuronId;

                            _log.Debug("Adding device: {0}", neuronId);

                            listOfDevices.Add(neuronId);
                        }
                    }

                    if (listOfDevices.Count > 0)
                    {
                        // RemoveDevice checks availability, so an unavailable server throws on the
                        // first item and the catch below ends the loop.
                        foreach (var item in listOfDevices)
                        {
                            RemoveDevice(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Debug("Error thrown trying to remove template from system.  This is not a major error.");
                _log.Error(ex.Message);
            }
            finally
            {
                _log.Debug("Finish - remove XIF when no devices remain.");
            }
        }

        /// <summary>
        /// Closes and unregisters the configured network, then deletes its database folder
        /// recursively. The folder is deleted only when the unregistered flag was set: no networks
        /// exist, the lookup returned null, or Remove succeeded. An exception from the lookup,
        /// Close or Remove leaves the flag false, so the folder is kept. The early return for a
        /// null server also leaves the folder in place.
        /// </summary>
        public void DeleteNetwork()
        {
            _log.Info("Delete Network - Start");
            bool unregistered = false;
            try
            {
                if (_lcaObjectServer == null)
                {
                    return;
                }

                // Set up  network

                LcaNetworks networks = _lcaObjectServer.Networks;

                if (networks.Count < 1)
                {
                    _log.Info("No networks found");
                    unregistered = true;
                    return;
                }

                LcaNetwork network = networks[CONST_NETWORK_NAME];

                if (network == null)
                {
                    _log.Info("Network '{0} does not exit.", CONST_NETWORK_NAME);
                    unregistered = true;
                    return;
                }

                _log.Info("Network: {0} - found - starting process to remove it", CONST_NETWORK_NAME);

                if (network.IsOpen)
                {
                    _log.Info("Attempting to close network");
                    network.Close();
                    _log.Info("Successfully closed network", CONST_NETWORK_NAME);
                }

                _log.Info("Attempting to remove network");

                networks.Remove(CONST_NETWORK_NAME);
                unregistered = true;

                _log.Info("Successfully removed network: {0} - {1}", CONST_NETWORK_NAME, CONST_NETWORK_PATH);
            }
            catch (Exception ex)
            {
                _log.Error("Error raise: {0}", ex.Message);
            }
            finally
            {
                // Runs in finally, so the folder is deleted even on the early returns that set
                // unregistered.
                if (unregistered && Directory.Exists(CONST_NETWORK_PATH))
                {
                    DirectoryInfo directory = new DirectoryInfo(CONST_NETWORK_PATH);
                    directory.Delete(true);
                }

                _log.Info("Delete Network - Completed");
            }
        }
    }
}
