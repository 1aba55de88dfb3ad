/*
 * Simulates the OpenLNS repository from switch files on disk. Port values are read from the stored
 * switch records through FileDataSwitchRepositoryMock on the configured data path.
 * DBTableEasySwitchFactory.GetDevice converts each record to a device, and its values are copied
 * into fresh EasySwitchPortApplied objects. Get builds the two-port record for one switch, GetAll
 * repeats it for every stored switch, and DeviceListInstalled and GetPort are built on those
 * results. Add, Delete, Connect, Reset and Write change nothing and only write a log line, while
 * Connected and IsAvailable always report true.
 */
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Mock.Factories;
using DRASANEX.Data.Mock.Properties;
using DRASANEX.Domain;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Web.DTO;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DRASANEX.Data.Mock
{
    public class OpenLnsServerRepositoryMock : IOpenLnsRepository, IDisposable
    {
        private LogService _log;
        /// <summary>
        /// It is created with the default constructor, so switch files come from the configured
        /// data path, not from an override.
        /// </summary>
        private FileDataSwitchRepositoryMock _fileMockRepository;
        private DBTableEasySwitchFactory _easySwitchFactory;

        public OpenLnsServerRepositoryMock()
        {
            _log = new LogService(this.GetType());
            _fileMockRepository = new FileDataSwitchRepositoryMock();
            _easySwitchFactory = new DBTableEasySwitchFactory();
        }

        public void Add(string neuronId)
        {
            _log.Info("Adding new switch data to mock repository - NeuronID: {0}", neuronId);
        }

        public void Add(DTODeviceInstall deviceToInstall)
        {
            if (deviceToInstall != null)
            {
                _log.Info("Adding new switch data to mock repository - NeuronID: {0}, ProgramID: {1}", deviceToInstall.NeuronID, deviceToInstall.ProgrammID);
            }
            else
            {
                _log.Info("Adding new switch data to mock repository - NeuronID, ProgramID");
            }
        }

        public void CheckIfConnected()
        {
        }

        public void Connect(OpenLnsSettings settings)
        {
            // settings must not be null, since ToString is called on it.
            _log.Info("Settings: {0}", settings.ToString());
        }

        public bool Connected()
        {
            return true;
        }

        public void Delete(string neuronId)
        {
            _log.Debug("Switch deleted from smart server, NeuronID: {0}", neuronId);
        }

        public List<OpenLnsDevice> DeviceListInstalled()
        {
            List<OpenLnsDevice> resultList = new List<OpenLnsDevice>();
            // Filtering on port A gives one entry per switch, because Get returns exactly one A
            // record and one B record for each.
            List<EasySwitchPortApplied> portData = GetAll().FindAll(p => p.Port == PortSelectionList.A);

            // Example: three stored switches give six port records, three of them A. That yields
            // devices with Index 1, 2 and 3, ProgrammId "ProgramId-1" to "ProgramId-3", and Handle
            // equal to Index.
            int index = 1;
            foreach (var item in portData)
            {
                OpenLnsDevice device = new OpenLnsDevice();
                device.Index = index++;
                // The device is added before its fields are filled, so if copying fails it stays
                // in the list with its Index and the exception message.
                resultList.Add(device);

                try
                {
                    device.Name = item.Description;
                    device.NeuronId = item.NeuronID;
                    device.ProgrammId = string.Format("ProgramId-{0}", device.Index);
                    device.Handle = device.Index;
                }
                catch (Exception e)
                {
                    device.ErrorMessage = e.Message;
                }

            }

            return resultList;
        }

        public List<OpenLnsDevice> DeviceListUninstalled()
        {
            return new List<OpenLnsDevice>();
        }

        public void Disconnect(bool temporary = false)
        {
            _log.Info("Disconnect called");
        }

        public void DiscoverDevices(OpenLnsSettings discoverySettings)
        {
            _log.Info("Discover Devices called");
        }

        public void ReaddDevices(OpenLnsSettings settings, List<string> neuronidList)
        {
            _log.Info("Readd Devices called");
        }

        public List<OpenLnsDevice> DeviceListAll()
        {
            return new List<OpenLnsDevice>();
        }

        public void Dispose()
        {
            _log.Info("Dispose called");
        }

        public List<EasySwitchPortApplied> Get(string neuronId)
        {
            var easyPortTable = _fileMockRepository.Get(neuronId);
            // The stored record is loaded through the file repository, which also fills in its
            // group members. GetDevice then turns it into a device with per-port applied values.
            var easyPortDevice = _easySwitchFactory.GetDevice(easyPortTable);
            List<EasySwitchPortApplied> resultList = new List<EasySwitchPortApplied>();

            // Exactly two records are returned, A then B, whatever the stored switch holds.
            EasySwitchPortApplied portA = new EasySwitchPortApplied(PortSelectionList.A);
            EasySwitchPortApplied portB = new EasySwitchPortApplied(PortSelectionList.B);
            resultList.Add(portA);
            resultList.Add(portB);

            var easyPortA = easyPortDevice.GetPort(PortSelectionList.A).Applied;
            portA.NeuronID = neuronId;
            portA.Activate = easyPortA.Activate;
            portA.Dimming = easyPortA.Dimming;
            portA.RunTime = easyPortA.RunTime;
            portA.Voltage = easyPortA.Voltage;
            portA.Cycling = easyPortA.Cycling;
            portA.CycleOnFor = easyPortA.CycleOnFor;
            portA.CycleOffFor = easyPortA.CycleOffFor;
            // Alarm is not replaced; its value and state are copied onto the Alarm the new port
            // record already holds.
            portA.Alarm.ChangeStateValue(easyPortA.Alarm.Value, easyPortA.Alarm.State);
            portA.Current = easyPortA.Current;
            portA.Remaining = easyPortA.Remaining;
            // Status is fixed text, not read from the stored switch.
            portA.Status = "Active";

            var easyPortB = easyPortDevice.GetPort(PortSelectionList.B).Applied;
            portB.NeuronID = neuronId;
            portB.Activate = easyPortB.Activate;
            portB.Dimming = easyPortB.Dimming;
            portB.RunTime = easyPortB.RunTime;
            portB.Voltage = easyPortB.Voltage;
            portB.Cycling = easyPortB.Cycling;
            portB.CycleOnFor = easyPortB.CycleOnFor;
            portB.CycleOffFor = easyPortB.CycleOffFor;
            portB.Alarm.ChangeStateValue(easyPortB.Alarm.Value, easyPortB.Alarm.State);
            portB.Current = easyPortB.Current;
            portB.Remaining = easyPortB.Remaining;
            portB.Status = "Active";

            return resultList;
        }

        public List<EasySwitchPortApplied> GetAll()
        {
            List<EasySwitchPortApplied> resultList = new List<EasySwitchPortApplied>();
            // Only the NeuronID is taken from each listed switch, and Get reloads the record by
            // that id.
            List<DBTableEasySwitch> easyPortList = _fileMockRepository.GetEasySwitches();
            foreach (var item in easyPortList)
            {
                // The result order follows the file listing, with each switch's A record followed
                // by its B record.
                resultList.AddRange(Get(item.NeuronID));
            }
            return resultList;
        }

        public EasySwitchPortApplied GetPort(string neuronId, PortSelectionList thisPort)
        {
            // Both ports are built and the other one is discarded. Null is returned only for a
            // PortSelectionList value that is neither A nor B.
            var items = Get(neuronId);
            foreach (var item in items)
            {
                if (item.Port == thisPort)
                {
                    return item;
                }
            }
            return null;
        }

        public bool IsAvailable()
        {
            return true;
        }

        public EasySwitchPortApplied ReadOutDataPoints(string neuronId, int portId)
        {
            EasySwitchPortApplied values = new EasySwitchPortApplied();
            values.NeuronID = neuronId;

            // A portId of 0 maps to A and 1 maps to B. Any other value leaves Port as the
            // parameterless constructor set it, and that value is then used to look up Remaining.
            if (portId == 0)
            {
                values.Port = PortSelectionList.A;
            }
            else if (portId == 1)
            {
                values.Port = PortSelectionList.B;
            }

            Random rnd = new Random();
            // Random.Next(201) yields a whole number from 0 to 200 inclusive, so Current changes
            // on each read.
            values.Current = rnd.Next(201);

            var easyPortTable = _fileMockRepository.Get(neuronId);
            var easyPortDevice = _easySwitchFactory.GetDevice(easyPortTable);
            // Only Remaining comes from the stored switch; the fields other than NeuronID, Port
            // and Current keep their constructor values.
            values.Remaining = easyPortDevice.GetPort(values.Port).Applied.Remaining;

            return values;

        }

        public void Reconnect()
        {
            _log.Info("Reconnect called");
        }

        public void Reset()
        {
            _log.Info("Reset called");
        }

        public void Reset(string neuronId)
        {
            _log.Info("Reset this neuronID: {0}", neuronId);
        }

        public void SetSytemLogging(EventLog systemLog)
        {
        }

        public void UpdateXif(OpenLnsSettings settings)
        {
            _log.Info("UpdateXIF called");
        }

        public void Write(EasySwitchPortApplied value)
        {
            // RequestAction decides which formatted value is logged, and any other action falls
            // through to the generic port format.
            if (value.RequestAction == SwitchRequestActionType.UpdateDimming)
            {
                _log.Info("Write data, DimValue: {0}", value.GetFormattedValue_DimUpdate());
            }
            else if (value.RequestAction == SwitchRequestActionType.UpdateDimmingType)
            {
                _log.Info("Write data, DimAdj: {0}", value.GetFormattedValue_DimAdj());
            }
            else if (value.RequestAction == SwitchRequestActionType.TimeDelayAdjustment)
            {
                _log.Info("Write data, TimAdj: {0}", value.GetFormattedValue_TimeAdj());
            }
            else
            {
                _log.Info("Write data, value: {0}", value.GetFormattedValue_EasyPort());
            }
        }

        public void Write(List<EasySwitchPortApplied> values)
        {
            // Each item goes through the single-value Write, so the log gets one line per item in
            // list order.
            foreach (var item in values)
            {
                Write(item);
            }
        }
    }
}
