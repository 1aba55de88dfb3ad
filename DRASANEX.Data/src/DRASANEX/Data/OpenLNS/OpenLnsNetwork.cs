/*
 * Manages one LNS network database through the object server and the devices inside it. The
 * network named in the settings is found, created, relinked or removed, and then opened. Its first
 * system and a subsystem named "PowerLine" are opened on top of it, and that subsystem is then
 * used for device templates, application devices and their network-variable data points.
 * ActiveNetwork, ActiveSystem, PowerLine and eventResponse are state that the methods share. The
 * order is always network, then system, then subsystem, and ActiveSystemInit builds that chain on
 * demand so that the template and device calls work from a fresh instance. Progress reaches
 * listeners through Settings.RaiseAnEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Response;
using Echelon.LNS.Interop;

namespace DRASANEX.Data.OpenLNS
{
    /// <summary>
    /// Every lookup loop here walks the library's collections from index 1 through Count inclusive.
    /// Count is captured once in i before the loop starts.
    /// </summary>
    public class OpenLnsNetwork : OpenLnsBase
    {
        #region "Global/Private vars"

        /// <summary>
        /// Supplies the network list and the active remote network interface, which is attached to
        /// the system before the system is opened.
        /// </summary>
        private LcaObjectServer _lcaObjectServer;
        /// <summary>
        /// Cached once at construction. Every find, add and remove by network name goes through
        /// this list.
        /// </summary>
        private LcaNetworks _networkList;

        /// <summary>
        /// Passed to LoadEx only when AppDeviceAdd is called with reloadFirmware set.
        /// </summary>
        private int lcaLoadOptionsNone = 0;
        private short lcaProgramTypeXif = 1; //LcaProgramType.lcaXifFile;
        /// <summary>
        /// Passed to CommissionEx inside the commissioning transaction.
        /// </summary>
        private int lcaCommissionFlagPropagateUpdates = 1; //LcaCommissionFlags.lcaPropagateUpdates
        /// <summary>
        /// Assigned to each device after a successful commission, and compared with device.State in
        /// AppDeviceBuildList to fill the Online flag.
        /// </summary>
        private short lcaStateCnfgOnline = 4; //LcaState.lcaStateCnfgOnline;
        /// <summary>
        /// Assigned as the device Priority right after the state is set online.
        /// </summary>
        private short DevicePriority = 255;
        /// <summary>
        /// Compared with an exact, case-sensitive == against each template's ManufacturerId in
        /// GetProgramIdList.
        /// </summary>
        private string ManufactureID = "0FFFFA"; //manufacturer code (only these devices are used)

        #endregion

        #region "Constructor/Properties"

        /// <summary>
        /// Opens nothing. ActiveNetwork, ActiveSystem and PowerLine stay null until Create, Relink,
        /// Init or ActiveSystemInit runs. eventResponse starts as an empty response so that
        /// AppDeviceCommission always has an object to update, even when it is called on its own.
        /// </summary>
        public OpenLnsNetwork(LcaObjectServer lcaObjectServer, OpenLnsSettings settings)
        {
            _lcaObjectServer = lcaObjectServer;
            _networkList = _lcaObjectServer.Networks;
            Settings = settings;
            eventResponse = new DeviceReloadResponse();

        }

        public OpenLnsSettings Settings { get; private set; }

        #endregion

        #region "Networks"

        public LcaNetwork ActiveNetwork { get; private set; }

        /// <summary>
        /// Passing nulls makes both the name and the path fall back to the settings values.
        /// </summary>
        public void Create()
        {
            Create(null, null);
        }

        /// <summary>
        /// An existing network with that name, matched case-insensitively, is reused and the path
        /// is then ignored. Only a missing one is added. In both cases the network becomes active
        /// and is opened through SetActiveNetwork.
        /// </summary>
        public void Create(string name, string path)
        {

            if (string.IsNullOrWhiteSpace(name))
            {
                name = Settings.NetworkName;
                log.Info("Active Network - Name not supplied, using default settings");
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                path = Settings.FullPathToNetwork;
                log.Info("Active Network - Path not supplied, using default settings");
            }

            LcaNetwork network = Find(name);

            if (network == null)
            {
                log.Debug("Active Network - Attempting to create: {0} - {1}", name, path);
                // Relink makes the same Add call with false as the third argument; apart from that
                // and the log text, the two methods match.
                network = _networkList.Add(name, path, true);
                EventInfo("Active Network - ADDED");
            }

            SetActiveNetwork(network);
        }

        public void Relink()
        {
            Relink(null, null);
        }

        /// <summary>
        /// Called by RelinkCheck when network files are on disk but no entry with the settings name
        /// is registered. The entry is added with false as Add's third argument, then activated and
        /// opened.
        /// </summary>
        public void Relink(string name, string path)
        {

            if (string.IsNullOrWhiteSpace(name))
            {
                name = Settings.NetworkName;
                log.Info("Active Network - Name not supplied, using default settings");
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                path = Settings.FullPathToNetwork;
                log.Info("Active Network - Path not supplied, using default settings");
            }

            LcaNetwork network = Find(name);

            if (network == null)
            {
                log.Debug("Active Network - Attempting to relinking: {0} - {1}", name, path);
                network = _networkList.Add(name, path, false);
                EventInfo("Active Network - RELINKED");

            }

            SetActiveNetwork(network);

        }

        /// <summary>
        /// Returns true only when the settings path exists, holds at least one .dat file at its top
        /// level, and no network named Settings.NetworkName is registered. This check has side
        /// effects: a folder with no .dat files triggers Remove and returns false, and a missing
        /// folder with a registered network also triggers Remove. A missing folder with nothing
        /// registered simply returns false, so Init goes on to build a new network.
        /// </summary>
        public bool RelinkRequired()
        {
            bool locationExists = Settings.FilesExist(Settings.FullPathToNetwork);
            LcaNetwork network = Find(Settings.NetworkName);

            bool filesExist = false;
            if (locationExists)
            {
                // GetFiles without a SearchOption only looks at the top directory, so .dat files
                // in subfolders do not count.
                filesExist = Directory.GetFiles(Settings.FullPathToNetwork, "*.dat").Length > 0;

                //Otherwise the folder will always have files of default
                if (!filesExist)
                {
                    //remove the reference
                    Remove();
                    return false;
                }
            }
            else
            {
                //remove the reference
                if (network != null)
                {
                    Remove();
                }
            }
            //Neither exist - don't panic just build new one
            //if they both exist carryon
            if (network == null & locationExists & filesExist)
            {

                return true;
            }

            return false;

        }

        /// <summary>
        /// Relink is called with no arguments, so the settings name and path are used.
        /// </summary>
        public void RelinkCheck()
        {
            if (RelinkRequired())
            {
                log.Info("Active Networks - Relinking required, as network is found on DISK but on in DB");
                Relink();
            }
        }

        /// <summary>
        /// Returns the first network whose name matches case-insensitively. It returns null when
        /// the list is empty or nothing matches.
        /// </summary>
        public LcaNetwork Find(string name)
        {
            for (int i = _networkList.Count, j = 1; j < i + 1; j++)
            {
                LcaNetwork network = _networkList[j];
                if (string.Equals(network.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return network;
                }

            }

            return null;

        }
        /// <summary>
        /// Writes the count and then each network's name, open flag and database path at debug
        /// level.
        /// </summary>
        public void LogNetworkList()
        {
            int count = _networkList.Count;
            log.Debug("Active Network - Count: {0}", _networkList.Count);


            for (int i = count, j = 1; j < i + 1; j++)
            {
                LcaNetwork network = _networkList[j];
                log.Debug("Active Network - {0} [IsOpen: {1}] {2}", network.Name, network.IsOpen, network.DatabasePath);
            }
        }

        /// <summary>
        /// Only means a network object has been assigned. It may still be closed; Opened reports
        /// that.
        /// </summary>
        public bool Created
        {
            get
            {
                return ActiveNetwork != null;
            }
        }

        /// <summary>
        /// The order matters. The current system is closed first, then the current network (Close
        /// would also close an open system), and only then is the new network swapped in and
        /// opened. ActiveSystem is not cleared, so it still points at the old network's closed
        /// system. ActiveSystemInit sees that it is closed and calls ActiveSystemOpen, which picks
        /// system 1 of the new network.
        /// </summary>
        public void SetActiveNetwork(LcaNetwork network)
        {
            log.Debug("Active Network - Setting.");

            if (network == null)
            {
                // A null network is rejected before anything is closed, so the current network
                // stays active and open.
                throw new NullReferenceException("LcaNetwork passed was NULL and must be a valid object");
            }
            //Close system.
            ActiveSystemClose();

            //close network
            Close();

            ActiveNetwork = network;

            Open();
        }

        /// <summary>
        /// Safe to call repeatedly. An already open network is only logged.
        /// </summary>
        public void Open()
        {
            if (!Created)
            {
                throw new OpenLnsException("You must first 'Create' a network, then you can open it");
            }

            //Perform action
            if (!Opened)
            {
                log.Debug("Active Network - attempting to OPEN: {0}, Location: {1}", ActiveNetwork.Name, ActiveNetwork.DatabasePath);
                ActiveNetwork.Open();
                log.Debug("Active Network - OPENED");
            }
            else
            {
                log.Debug("Active Network - Already OPENED: {0}", ActiveNetwork.Name);
            }
        }

        /// <summary>
        /// False when no network has been assigned; otherwise the library's IsOpen flag.
        /// </summary>
        public bool Opened
        {
            get
            {
                if (ActiveNetwork == null)
                {
                    return false;
                }

                return ActiveNetwork.IsOpen;
            }
        }

        /// <summary>
        /// With no active network this returns at once without looking at ActiveSystem.
        /// ActiveNetwork keeps its value, so Created stays true after closing.
        /// </summary>
        public void Close()
        {
            //not there - bomb out
            if (ActiveNetwork == null)
            {
                log.Debug("Active Network - Not present, nothing to close.");
                return;
            }

            //free up system, if present
            if (ActiveSystem != null)
            {
                if (ActiveSystem.IsOpen)
                {
                    log.Debug("Active System - Attempting to close");
                    ActiveSystem.Close();
                    log.Debug("Active System - CLOSED");
                }
            }

            //Perform action
            if (Opened)
            {
                log.Debug("Active Network - Attempting to close: {0}", ActiveNetwork.Name);
                ActiveNetwork.Close();
                log.Debug("Active Network - CLOSED");
            }
            else
            {
                log.Debug("Active Network - Already CLOSED: {0}", ActiveNetwork.Name);
            }

        }

        /// <summary>
        /// Removes the entry named in the settings, which is not necessarily ActiveNetwork's name.
        /// On success both fields are cleared, so Created turns false, and a "network closed"
        /// response is raised. On any exception two error events are raised and the forced folder
        /// cleanup runs again. In that case the fields keep their values and the exception is not
        /// rethrown.
        /// </summary>
        public void Remove()
        {
            try
            {
                Close();

                log.Debug("Active Network - Removing from DB: {0}", Settings.NetworkName);

                _networkList.Remove(Settings.NetworkName);

                RemoveNetworkForcefully();

                log.Debug("Active Network - REMOVED.");

                ActiveSystem = null;
                ActiveNetwork = null;

                Settings.RaiseAnEvent(OpenLnsSettings.CreateResponse("OpenLNS - network closed"));
            }
            catch (Exception exception)
            {
                EventError("Active Network - Removing throw and error - see log for details.");
                EventError(exception.Message);
                RemoveNetworkForcefully();
            }
        }

        /// <summary>
        /// The folder is deleted recursively only when its top level has no .dat file. A folder
        /// holding any .dat file is left on disk.
        /// </summary>
        public void RemoveNetworkForcefully()
        {
            string location = Settings.FullPathToNetwork;

            //fall back which will remove the files from disk, as remove simply removes it from DB
            if (Directory.Exists(location))
            {
                if (Directory.GetFiles(location, "*.dat").Length < 1)
                {
                    Directory.Delete(location, true);
                }
            }
        }

        /// <summary>
        /// Same case-insensitive name match as Find, using the settings name.
        /// </summary>
        public bool Exists()
        {
            return Find(Settings.NetworkName) != null;
        }

        /// <summary>
        /// Three paths. If a relink is needed, RelinkCheck evaluates RelinkRequired again; the disk
        /// state is unchanged, so it again returns true and relinks. Otherwise a missing network is
        /// created, or the existing one is made active. RelinkRequired may already have called
        /// Remove while returning false, in which case Exists is false here and Create builds a
        /// fresh network.
        /// </summary>
        public void Init()
        {
            if (RelinkRequired())
            {
                RelinkCheck();
            }
            else
            {
                if (!Exists())
                {
                    Create();
                }
                else
                {
                    SetActiveNetwork(Find(Settings.NetworkName));
                }

            }
        }



        #endregion

        #region "Systems"

        /// <summary>
        /// Set by ActiveSystemOpen and cleared only by a successful Remove.
        /// </summary>
        public LcaSystem ActiveSystem { get; private set; }

        /// <summary>
        /// Needs ActiveNetwork to be non-null, because its Systems list is read directly. The
        /// network interface is attached before the system is opened. An open failure raises an
        /// error event and is rethrown as an OpenLnsException with the same message. Afterwards the
        /// management mode is forced to zero and the PowerLine subsystem is found or added, which
        /// also sets the PowerLine property.
        /// </summary>
        public void ActiveSystemOpen()
        {
            log.Debug("Active Network - Attempting to accessing default system");

            LcaSystems activeSystems = ActiveNetwork.Systems;

            if (activeSystems.Count < 1)
            {
                throw new OpenLnsException("Active network - System list was empty, missing default system was not found");
            }

            // Only the first system is used. Any further systems on the network are ignored.
            ActiveSystem = activeSystems[1];

            log.Debug("Active Network - Default system ACCESSED");

            LcaNetworkInterface netInterface = _lcaObjectServer.ActiveRemoteNI;

            log.Debug("Active System - Setting network interface: {0}, so management mode can be set", netInterface.Name);

            ActiveSystem.NetworkServiceDevice.NetworkInterface = _lcaObjectServer.ActiveRemoteNI;


            if (!ActiveSystem.IsOpen)
            {
                try
                {
                    log.Debug("Active System - Attempting to OPEN connection");
                    ActiveSystem.Open();
                    log.Debug("Active System - OPENED");
                }
                catch (Exception e)
                {
                    EventError(e.Message);
                    throw new OpenLnsException(e.Message);
                }
            }
            else
            {
                log.Debug("Active System - Already OPEN");
            }

            //OpenLNS MAY HAVE STARTED using Offline_With_Reset - which initially loads the file
            //Added this to ensure APB is loaded - otherwise initial load will never finish - and display green light perhaps forever
            log.Debug("Active System - Ensuring management mode is zero(0), loads APB file straight away");

            ActiveSystem.MgmtMode = Convert.ToInt16(0);

            log.Debug("Active System - Management mode set to zero(0)");

            log.Debug("Active System - Configuring subSystem called: PowerLine");

            // The lookup matches subsystem names by substring, so any subsystem whose name
            // contains "PowerLine" is reused instead of a new one being added.
            SubSystemCreate("PowerLine");

            log.Debug("Active System - PowerLine configured - ready to take devices");
            // The authentication key is written as a fixed mask rather than read from the system.
            log.Debug("Active System - InstallOptions: {0}, DomainID: {1}, AuthKey: {2}",
                ActiveSystem.InstallOptions,
                ActiveSystem.DomainId,
                "****");
        }

        /// <summary>
        /// Closes the system but keeps the reference, so ActiveSystemInit can later detect that it
        /// is closed and reopen it.
        /// </summary>
        public void ActiveSystemClose()
        {
            log.Debug("Active System - Checking if it should be closed");

            if (ActiveSystem == null)
            {
                log.Debug("Active System - Not created, no action required");
                return;
            }

            if (ActiveSystem.IsOpen)
            {
                log.Debug("Active System - OPEN - Attempting to Close");
                ActiveSystem.Close();
                log.Debug("Active System - CLOSED");
            }
            else
            {
                log.Debug("Active System - Already CLOSED");
            }
        }

        /// <summary>
        /// Builds the whole chain on demand. DeviceTemplateList and AppDeviceList call it before
        /// each access. From a fresh instance: Init activates and opens the network, ActiveSystem
        /// is null so ActiveSystemOpen runs, and the final check is skipped because the system is
        /// now open. A system left closed by SetActiveNetwork or ActiveSystemClose is reopened
        /// through the same ActiveSystemOpen path.
        /// </summary>
        public void ActiveSystemInit()
        {
            //Network is closed
            if (ActiveNetwork == null)
            {
                Init();
            }

            if (!ActiveNetwork.IsOpen)
            {
                Open();
            }

            //No activeSystem
            if (ActiveSystem == null)
            {
                ActiveSystemOpen();
            }

            //No activeSystem
            if (!ActiveSystem.IsOpen)
            {
                ActiveSystemOpen();
            }
        }

        #endregion

        /// <summary>
        /// Does nothing when no system is open, whereas DiscoverDevicesExisting throws in that
        /// case. The count returned by DiscoverDevices is discarded here.
        /// </summary>
        public void DiscoverDevicesNew()
        {
            if (ActiveSystem == null)
            {
                return;
            }
            ActiveSystem.DiscoverDevices(true, string.Empty);

        }

        /// <summary>
        /// Calls the same discovery as DiscoverDevicesNew, with "01" in place of an empty string as
        /// the second argument. The short result is widened to int and returned.
        /// </summary>
        public int DiscoverDevicesExisting()
        {
            if (ActiveSystem == null)
            {
                throw new OpenLnsException("OpenLNS System is closed and must be opened first before you can 'Discover Divices'");
            }
            short result = ActiveSystem.DiscoverDevices(true, "01");

            log.Debug("Discover Devices - Found = {0}", result);

            return result;
        }

        /// <summary>
        /// These three lookups do not call ActiveSystemInit. A system must already be open, or they
        /// throw.
        /// </summary>
        public LcaSubsystem DiscoveredUninstalledList()
        {
            if (ActiveSystem == null)
            {
                throw new OpenLnsException("OpenLNS System is closed and must be opened first before you can access 'Discover.Uninstalled'");
            }

            LcaSubsystems subsystems = ActiveSystem.Subsystems;

            // Looked up by exact key through the Subsystems indexer, not through the substring
            // search in SubSystemFind.
            return subsystems["Discovered.Uninstalled"];

        }

        public LcaSubsystem DiscoveredInstalledList()
        {
            if (ActiveSystem == null)
            {
                throw new OpenLnsException("OpenLNS System is closed and must be opened first before you can access 'Discover.Installed'");
            }

            LcaSubsystems subsystems = ActiveSystem.Subsystems;

            return subsystems["Discovered.Installed"];

        }

        public LcaSubsystem DiscoveredAllList()
        {
            if (ActiveSystem == null)
            {
                throw new OpenLnsException("OpenLNS System is closed and must be opened first before you can access 'Discover.Installed'");
            }

            LcaSubsystems subsystems = ActiveSystem.Subsystems;

            return subsystems["All"];

        }


        #region SubSystems

        /// <summary>
        /// Holds whatever subsystem SubSystemCreate found or added. Every device add, find and
        /// remove goes through its AppDevices.
        /// </summary>
        public LcaSubsystem PowerLine { get; private set; }

        /// <summary>
        /// Returns the first subsystem whose name contains the given text, ignoring case. For
        /// example, "powerline" matches a subsystem named "Main PowerLine". Needs ActiveSystem to
        /// be set.
        /// </summary>
        public LcaSubsystem SubSystemFind(string name)
        {
            for (int i = ActiveSystem.Subsystems.Count, j = 1; j < i + 1; j++)
            {
                LcaSubsystem subSystem = ActiveSystem.Subsystems[j];
                if (subSystem.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    return subSystem;
                }

            }

            return null;
        }

        /// <summary>
        /// Always stores the subsystem into PowerLine, whatever its name.
        /// </summary>
        public void SubSystemSet(LcaSubsystem subSystem)
        {
            if (subSystem == null)
            {
                throw new NullReferenceException("LcaSubsystem passed was NULL and must be a valid object");
            }

            PowerLine = subSystem;

        }

        /// <summary>
        /// A lookup that falls back to adding a subsystem, so repeated opens reuse the subsystem
        /// instead of adding duplicates.
        /// </summary>
        public void SubSystemCreate(string name)
        {
            LcaSubsystem subSystem = SubSystemFind(name);
            if (subSystem == null)
            {
                LcaSubsystems subsystems = ActiveSystem.Subsystems;
                subSystem = subsystems.Add(name);
            }

            SubSystemSet(subSystem);
        }

        #endregion

        #region "Device Templates"



        /// <summary>
        /// Brings the system up through DeviceTemplateList. It collects program ids of matching
        /// templates in list order, and returns an empty list when none match.
        /// </summary>
        public List<string> GetProgramIdList()
        {
            List<string> programIds = new List<string>();

            LcaDeviceTemplates templates = DeviceTemplateList();

            for (int i = templates.Count, j = 1; j < i + 1; j++)
            {
                LcaDeviceTemplate template = templates[j];
                if (template.ManufacturerId == ManufactureID)
                {
                    programIds.Add(template.ProgramId);
                }
            }

            return programIds;

        }

        /// <summary>
        /// Calls ActiveSystemInit first, so callers get a live template collection without any
        /// earlier setup.
        /// </summary>
        public LcaDeviceTemplates DeviceTemplateList()
        {
            ActiveSystemInit();

            LcaTemplateLibrary templateLibrary = ActiveSystem.TemplateLibrary;

            return templateLibrary.DeviceTemplates;

        }

        /// <summary>
        /// Template names must match whole (ignoring case), unlike device, subsystem and
        /// network-variable lookups, which match substrings.
        /// </summary>
        public LcaDeviceTemplate DeviceTemplateFind(string name)
        {
            var deviceTemplates = DeviceTemplateList();

            for (int i = deviceTemplates.Count, j = 1; j < i + 1; j++)
            {
                LcaDeviceTemplate deviceTemplate = deviceTemplates[j];
                if (string.Equals(deviceTemplate.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return deviceTemplate;
                }

            }

            return null;
        }

        /// <summary>
        /// When a template with that name already exists it is returned unchanged and pathToXif is
        /// ignored. Otherwise the template is added as an XIF-type template, and the file is
        /// imported. Events are raised before the add, before the import and after it. An exception
        /// from Import propagates, and the success event is not raised.
        /// </summary>
        public LcaDeviceTemplate DeviceTemplateAdd(string name, string pathToXif)
        {
            LcaDeviceTemplate deviceTemplate = DeviceTemplateFind(name);

            if (deviceTemplate == null)
            {
                string message = string.Format("Device Template - Adding XIF name: {0}", name);
                Settings.RaiseAnEvent(OpenLnsSettings.CreateResponse(message));

                LcaDeviceTemplates templates = DeviceTemplateList();
                log.Debug("Device Template - Adding XIF name");
                deviceTemplate = templates.Add(name, lcaProgramTypeXif);

                log.Debug("Device Template - CREATED '{0}'", name);

                message = string.Format("Device Template - Importing XIF into DB: {0}", pathToXif);
                log.Debug(message);

                Settings.RaiseAnEvent(OpenLnsSettings.CreateResponse(message));

                deviceTemplate.Import(pathToXif);
                message = string.Format("Device Template - SUCCESSFULLY import XIF: {0}", pathToXif);
                log.Debug(message);

                Settings.RaiseAnEvent(OpenLnsSettings.CreateResponse(message));
            }
            else
            {
                log.Info("Device template - {0}, already exists.  Please use the update method or remove all devices to replace current XIF file.", name);
            }

            return deviceTemplate;

        }

        /// <summary>
        /// Both refusals only log and return, so the caller cannot tell them apart from a
        /// successful removal. The device count covers every device in the PowerLine subsystem, not
        /// just devices built from this template.
        /// </summary>
        public void DeviceTemplateRemove(string name)
        {
            LcaDeviceTemplates deviceTemplates = DeviceTemplateList();

            var template = DeviceTemplateFind(name);
            if (template == null)
            {
                log.Debug("Device Template - Removal stopped as deviceTemplate.Name: {0}, does not exist.", name);
                return;
            }

            int deviceCount = AppDeviceList().Count;
            if (deviceCount > 0)
            {
                log.Debug("Device Template - Removal stopped as devices as still attached.  There are currently '{0}' devices, there must be zero to remove this template.", deviceCount);
                return;
            }

            deviceTemplates.Remove(name);

        }

        #endregion

        #region "AppDevices"

        /// <summary>
        /// Calls ActiveSystemInit first. After that, PowerLine has been set by ActiveSystemOpen.
        /// </summary>
        public LcaAppDevices AppDeviceList()
        {
            ActiveSystemInit();

            return PowerLine.AppDevices;

        }

        /// <summary>
        /// Returns the first device whose name contains the given text, ignoring case. For example,
        /// searching "Pump1" returns a device named "Pump10" if it comes first in the list.
        /// </summary>
        public LcaAppDevice AppDeviceFind(string name)
        {
            var devices = AppDeviceList();

            if (devices == null)
            {
                throw new OpenLnsException("No devices found in the OpenLNS DB.  Please run process to resync devices on disk (add back into DB)");
            }

            for (int i = devices.Count, j = 1; j < i + 1; j++)
            {
                LcaAppDevice device = devices[j];
                if (device.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    return device;
                }
            }

            return null;
        }

        /// <summary>
        /// A single progress object shared by all device steps. AppDeviceAdd replaces it with a new
        /// one for each call, and AppDeviceCommission updates and re-raises whichever instance is
        /// current.
        /// </summary>
        DeviceReloadResponse eventResponse { get; set; }

        #region device methods

        /// <summary>
        /// Steps in order: reject a duplicate, reject a null template, add the device, set its
        /// NeuronId and image path, optionally load the image, then commission. If the load or the
        /// commission fails, the new entry is removed from the subsystem and the exception
        /// propagates. The duplicate check runs before the template check, so an existing name is
        /// reported even when the template is null.
        /// </summary>
        public void AppDeviceAdd(string name, string neuronId, LcaDeviceTemplate deviceTemplate, bool reloadFirmware = false)
        {
            //Reload response
            eventResponse = DeviceReloadResponse.Create(neuronId, DeviceStepStatusType.AddingDevices, DeviceLoadStatusType.Waiting);

            eventResponse.ApbLoaded = DeviceStepLoadingStatusType.Loading;
            Settings.RaiseAnEvent(eventResponse);



            log.Debug("App Device - Checking if already exists? {0}", name);

            // Because the lookup matches substrings, an existing "Pump10" blocks adding "Pump1".
            LcaAppDevice appDevice = AppDeviceFind(name);

            //already exists
            if (appDevice != null)
            {
                log.Error("App Device - Check found device exists '{0}' - add stopped as must be removed first.", name);

                throw new OpenLnsException("Adding device '{0}' stopped as it already exists.", name);
            }

            //no deviceTempalte
            if (deviceTemplate == null)
            {
                log.Error("App Device - Device Template was NULL and must be a valid objecty - process stopped.");
                throw new OpenLnsException("App Device add stopped as LcaDeviceTemplate passed was NULL and must be a valid object.");
            }


            LcaAppDevices devices = AppDeviceList();

            log.Debug("App Device - Adding device, Name: {0}, DeviceTemplate.Name: {1} (ProgaramID: {2})",
                name,
                deviceTemplate.Name,
                deviceTemplate.ProgramId);

            // The device is created with this template; the two null arguments are passed through
            // to the library unchanged.
            appDevice = devices.Add(name, deviceTemplate, null, null);

            log.Debug("App Device - Setting NeuronID: {0}", neuronId);
            appDevice.NeuronId = neuronId;

            log.Debug("App Device - APB path: {0}", Settings.FullPathToAPB);
            appDevice.AppImagePath = Settings.FullPathToAPB;

            //Add to confirm history
            eventResponse.ApbLoaded = DeviceStepLoadingStatusType.Loading;
            Settings.RaiseAnEvent(eventResponse);


            log.Debug("App Device - Loading application image on to device... please wait.");

            // The timer only covers LoadEx. When reloadFirmware is false, the logged time is close
            // to zero.
            DateTime now = DateTime.Now;

            if (reloadFirmware)
            {

                try
                {
                    appDevice.LoadEx(lcaLoadOptionsNone);
                }
                catch (Exception e)
                {
                    log.Error("OpenLnsNetwork.AppDeviceAdd - LoadEx failed - " + e.Message);

                    eventResponse.ApbLoaded = DeviceStepLoadingStatusType.Error;
                    Settings.RaiseAnEvent(eventResponse);

                    //direct removal  - avoiding the DeColissoning problems
                    devices.Remove(appDevice.Name);
                    throw new OpenLnsException("App Device add stopped as LoadEx fail");

                }

            }




            // Marked completed even when no load was attempted.
            eventResponse.ApbLoaded = DeviceStepLoadingStatusType.Completed;
            Settings.RaiseAnEvent(eventResponse);

            log.Debug("App Device - Application image loaded - time taken was '{0}' secs.", DateTime.Now.Subtract(now).TotalSeconds);

            try
            {

                // AppDeviceCommission has already cancelled the transaction and raised the error
                // event. This handler only removes the device entry before rethrowing.
                AppDeviceCommission(appDevice);
                //SUCCESS!  Logging taken care of lower down the stack
            }
            catch (Exception e)
            {
                log.Error("OpenLnsNetwork.AppDeviceAdd - Commission failed - " + e.Message);

                //direct removal  - avoiding the DeColissoning problems
                devices.Remove(appDevice.Name);
                throw e;
            }

        }

        /// <summary>
        /// Only CommissionEx runs inside the transaction. The online state and priority are set
        /// after the commit. On any exception the transaction is cancelled, error statuses are
        /// raised, and a new OpenLnsException is thrown; the original message appears only in the
        /// debug log.
        /// </summary>
        public void AppDeviceCommission(LcaAppDevice appDevice)

        {
            // Set here but not sent to listeners until the next RaiseAnEvent below.
            eventResponse.DeviceLoadStatus = DeviceLoadStatusType.LoadingAPB;

            try
            {
                log.Debug("App Device - Starting commissioning process");

                ActiveSystem.StartTransaction();

                log.Debug("App Device - Commission new device.... please wait");

                DateTime now = DateTime.Now;

                eventResponse.Commissioned = DeviceStepLoadingStatusType.Loading;
                Settings.RaiseAnEvent(eventResponse);

                appDevice.CommissionEx(lcaCommissionFlagPropagateUpdates);

                ActiveSystem.CommitTransaction();

                log.Debug("App Device - Commissioning completed (time taken was '{0}' secs)", DateTime.Now.Subtract(now).TotalSeconds);

                appDevice.State = lcaStateCnfgOnline;
                appDevice.Priority = DevicePriority;

                log.Debug("App Device - Now 'Online' and ready to use");

                log.Debug("App Device - Status, ShareMedia: {0}, DomainID: {1}, AuthKey: {2}, SubNodeID: {3}, NodeId: {4}",
                    ActiveSystem.InstallOptions,
                    ActiveSystem.DomainId,
                    "****",
                    appDevice.SubnetId,
                    appDevice.NodeId);

                eventResponse.ProcessStatus = DeviceStepStatusType.Completed;
                eventResponse.DeviceLoadStatus = DeviceLoadStatusType.Online;
                eventResponse.Commissioned = DeviceStepLoadingStatusType.Completed;
                Settings.RaiseAnEvent(eventResponse);

            }
            catch (Exception e)
            {
                log.Debug("App Device - Commissioning Error: {0}.", e.Message);
                ActiveSystem.CancelTransaction();

                eventResponse.ProcessStatus = DeviceStepStatusType.Error;
                eventResponse.DeviceLoadStatus = DeviceLoadStatusType.Offline;
                eventResponse.Commissioned = DeviceStepLoadingStatusType.Error;
                Settings.RaiseAnEvent(eventResponse);
                throw new OpenLnsException("App Device add stopped as Commission fail");
            }

        }

        /// <summary>
        /// A missing device throws. A failed decommission is only logged, so the database entry is
        /// still removed. The removal uses the matched device's full name, not the search text, so
        /// with substring matching it is the found device that goes.
        /// </summary>
        public void AppDeviceRemove(string name)
        {

            log.Debug("App Device - Removing {0}", name);

            LcaAppDevice appDevice = AppDeviceFind(name);

            if (appDevice == null)
            {
                log.Debug("App Device - Removing '{0}' does not exist.  Processed stopped.", name);
                throw new OpenLnsException("Device '{0}' does not exist - removal process stopped.", name);
            }

            try
            {
                log.Debug("App Device - Decommission device: {0}, NeuronID: {1}", appDevice.Name, appDevice.NeuronId);
                appDevice.DeCommission();
                log.Debug("App Device - Device: {0}, NeuronId: {1} was successfully decommissioned", appDevice.Name, appDevice.NeuronId);
            }
            catch (Exception e)
            {

                log.Debug("Error: Decommission device fail: {0}, NeuronId: {1}", appDevice.Name, appDevice.NeuronId);
                log.Debug(e.Message);
            }

            log.Debug("App Device - Removing device from subsystem, device.Name: {0}", appDevice.Name);

            // Goes through ActiveSystemInit again before removing, so the subsystem is open.
            AppDeviceList().Remove(appDevice.Name);

            log.Debug("App Device - Device removed from subsystem was successful.");

            log.Info("Device.Name: {0}, has been removed from the system.", name);

        }

        /// <summary>
        /// Logs a 1-based position and four properties for each device.
        /// </summary>
        public void AppDevicePrintList(LcaAppDevices appDevices)
        {
            for (int i = appDevices.Count, j = 1; j < i + 1; j++)
            {
                log.Info("App Device - {0}", j);

                LcaAppDevice appDevice = appDevices[j];

                log.Info("App Device - Name: {0}", appDevice.Name);
                log.Info("App Device - NeuronID: {0}", appDevice.NeuronId);
                log.Info("App Device - ProgrammID: {0}", appDevice.ProgramId);
                log.Info("App Device - Handle: {0}", appDevice.Handle);

            }
        }

        /// <summary>
        /// Reads the discovery subsystems without bringing the system up; no open system throws
        /// from the lookup.
        /// </summary>
        public LcaAppDevices AppDeviceUninstalledList()
        {
            LcaSubsystem subsystem = DiscoveredUninstalledList();

            return subsystem.AppDevices;
        }

        public LcaAppDevices AppDeviceInstalledList()
        {
            LcaSubsystem subsystem = DiscoveredInstalledList();

            return subsystem.AppDevices;
        }

        public LcaAppDevices AppDeviceAllList()
        {
            LcaSubsystem subsystem = DiscoveredAllList();

            return subsystem.AppDevices;

        }

        /// <summary>
        /// Unlike AppDeviceList, this does not bring the system up. It throws if no subsystem has
        /// been set yet.
        /// </summary>
        public LcaAppDevices AppDevicePowerLineList()
        {
            if (PowerLine == null)
            {
                throw new NullReferenceException("The powerline was not found and must be opened first.");
            }
            return PowerLine.AppDevices;

        }

        #endregion

        #region data methods

        /// <summary>
        /// Returns the first network variable whose name contains the given text, ignoring case, or
        /// null when none does.
        /// </summary>
        public LcaNetworkVariable DeviceFindNetWorkVariable(LcaAppDevice device, string name)
        {
            LcaInterface lcaInterface = device.Interface;

            LcaNetworkVariables networkVariables = lcaInterface.NetworkVariables;

            for (int i = networkVariables.Count, j = 1; j < i + 1; j++)
            {
                LcaNetworkVariable networkVariable = networkVariables[j];
                if (networkVariable.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    return networkVariable;
                }
            }

            return null;

        }

        /// <summary>
        /// Both lookups use substring matching, and either miss throws with the name that was
        /// searched for. The first data point, index 0, of the matched variable is returned.
        /// </summary>
        public LcaDataPoint AppDeviceGetDevicePortData(string deviceName, string networkVariableName)
        {

            log.Debug("App Device - Getting Device and then NetworkVariable to write or read data");

            //First get the device
            log.Debug("App Device - Finding Device.Name: {0}", deviceName);
            LcaAppDevice device = AppDeviceFind(deviceName);
            if (device == null)
            {
                throw new OpenLnsException(
                    "Device: {0} does not exist in the DB.  You will need to re-add this device back to use it.",
                    deviceName);
            }
            log.Debug("App Device - Found - Finding NetworkVarable.Name: {0}", networkVariableName);
            LcaNetworkVariable networkVariable = DeviceFindNetWorkVariable(device, networkVariableName);
            if (networkVariable == null)
            {
                throw new OpenLnsException("Device: {0} does not contain the network variable: {1}",
                    deviceName,
                    networkVariableName);
            }
            log.Debug("App Device - Found - NetworkVariable.Name - Found");

            LcaDataPoint dataPoint = (LcaDataPoint)networkVariable.GetDataPoint(0);

            log.Debug("App Device - NetworkVarable - Returning DataPoint");

            return dataPoint;

        }

        /// <summary>
        /// The first argument is matched against device names through AppDeviceFind. An explicit
        /// Write is sent only when AutoWrite is off; when it is on, assigning FormattedValue is
        /// left to carry the write.
        /// </summary>
        public void AppDeviceWriteData(string neuronId, string ftpMemberName, string formattedValue)
        {
            log.Debug("App Device: {0}, NetworkVarable: {1}, WriteData: {2}", neuronId, ftpMemberName, formattedValue);

            LcaDataPoint dataPoint = AppDeviceGetDevicePortData(neuronId, ftpMemberName);

            dataPoint.FormattedValue = formattedValue;

            if (!dataPoint.AutoWrite)
            {
                dataPoint.Write();
            }


            log.Info("App Device - Data written to device");


        }

        /// <summary>
        /// Uses the same substring lookups as writing, and returns the data point's FormattedValue
        /// text.
        /// </summary>
        public string AppDeviceReadData(string neuronId, string ftpMemberName)
        {
            log.Debug("App Device - Reading data from device.Name: {0}, NetworkVarable: {1}", neuronId, ftpMemberName);
            LcaDataPoint dataPoint = AppDeviceGetDevicePortData(neuronId, ftpMemberName);

            return dataPoint.FormattedValue;

        }

        /// <summary>
        /// A null collection gives an empty list. Each entry gets its 1-based Index before its
        /// properties are read. If reading fails, the error message is stored on that model, fields
        /// read before the failure are kept, and the loop continues, so the list always has one
        /// model per index.
        /// </summary>
        public List<OpenLnsDevice> AppDeviceBuildList(LcaAppDevices appDevices)
        {
            var list = new List<OpenLnsDevice>();

            if (appDevices == null)
            {
                return list;
            }

            for (int i = appDevices.Count, j = 1; j < i + 1; j++)
            {
                OpenLnsDevice model = new OpenLnsDevice { Index = j };

                try
                {
                    LcaAppDevice device = appDevices[j];

                    model.Name = device.Name;
                    model.NeuronId = device.NeuronId;
                    model.ProgrammId = device.ProgramId;
                    model.Handle = device.Handle;
                    model.Commissioned = device.HasBeenCommissioned;
                    // Online is true only when State equals the value that AppDeviceCommission
                    // assigns after commissioning.
                    model.Online = device.State == lcaStateCnfgOnline;
                }
                catch (Exception e)
                {
                    model.ErrorMessage = e.Message;
                }

                //Add
                list.Add(model);
            }

            return list;
        }

        #endregion





        #endregion
    }
}
