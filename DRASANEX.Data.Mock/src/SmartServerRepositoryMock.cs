/*
 * Answers switch-controller calls from stored switch records rather than a live connection. Get
 * loads one switch's record by neuron ID through the file repository, turns it into a device with
 * the factory, and copies each port's applied settings into two new port objects. GetAll, GetPort
 * and DeviceList are all built on Get, so each of them rereads the stored data on every call.
 * ReadOutDataPoints pairs a random current with the stored remaining value for one port. The
 * write, reset, network and connection calls either do nothing or only log, and the availability
 * checks always report true.
 */
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Data.Mock.Conversion;
using DRASANEX.Domain;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DRASANEX.Data.Mock
{
    /// <summary>
    /// Mock implementation of Repository connection.
    /// </summary>
    public class SmartServerRepositoryMock : ISmartServerRepository
    {
        private LogService _log;
        /// <summary>
        /// Source of the stored switch records, read on every call; this class keeps no cache of
        /// its own.
        /// </summary>
        private FileDataSwitchRepositoryMock _fileMockRepository;
        private DBTableEasySwitchFactory _easySwitchFactory;
        private Random _random = new Random();
        public SmartServerRepositoryMock()
        {
            _log = new LogService(GetType());
            _fileMockRepository = new FileDataSwitchRepositoryMock();
            _easySwitchFactory = new DBTableEasySwitchFactory();
        }

        /// <summary>
        /// Writes are accepted and dropped, so later reads still return the stored settings rather
        /// than the values passed in here.
        /// </summary>
        public void Write(List<EasySwitchPortApplied> values)
        {
        }

        public void Write(EasySwitchPortApplied value)
        {
        }

        /// <summary>
        /// Always returns a two-item list with port A's entry first, each filled from that port's
        /// applied settings on the device built from the stored record.
        /// </summary>
        public List<EasySwitchPortApplied> Get(string neuronId)
        {
            var dbEasySwitchData = _fileMockRepository.Get(neuronId);
            var device = _easySwitchFactory.GetDevice(dbEasySwitchData);

            var easySwitchPorts = new List<EasySwitchPortApplied>();
            var easySwitchPortA = new EasySwitchPortApplied(PortSelectionList.A);
            var easySwitchPortB = new EasySwitchPortApplied(PortSelectionList.B);
            easySwitchPorts.Add(easySwitchPortA);
            easySwitchPorts.Add(easySwitchPortB);


            var portA = device.GetPort(PortSelectionList.A);
            var settingsA = portA.Applied;
            easySwitchPortA.NeuronID = neuronId;
            easySwitchPortA.Activate = settingsA.Activate;
            easySwitchPortA.Dimming = settingsA.Dimming;
            easySwitchPortA.RunTime = settingsA.RunTime;
            easySwitchPortA.Voltage = settingsA.Voltage;
            easySwitchPortA.Cycling = settingsA.Cycling;
            easySwitchPortA.CycleOnFor = settingsA.CycleOnFor;
            easySwitchPortA.CycleOffFor = settingsA.CycleOffFor;
            // Alarm is updated through ChangeStateValue rather than assigned, so the port object
            // keeps its own Alarm instance.
            easySwitchPortA.Alarm.ChangeStateValue(settingsA.Alarm.Value, settingsA.Alarm.State);
            easySwitchPortA.Current = settingsA.Current;
            easySwitchPortA.Remaining = settingsA.Remaining;
            easySwitchPortA.Status = "Active";

            var portB = device.GetPort(PortSelectionList.B);
            var settingsB = portB.Applied;
            easySwitchPortB.NeuronID = neuronId;
            easySwitchPortB.Activate = settingsB.Activate;
            easySwitchPortB.Dimming = settingsB.Dimming;
            easySwitchPortB.RunTime = settingsB.RunTime;
            easySwitchPortB.Voltage = settingsB.Voltage;
            easySwitchPortB.Cycling = settingsB.Cycling;
            easySwitchPortB.CycleOnFor = settingsB.CycleOnFor;
            easySwitchPortB.CycleOffFor = settingsB.CycleOffFor;
            easySwitchPortB.Alarm.ChangeStateValue(settingsB.Alarm.Value, settingsB.Alarm.State);
            easySwitchPortB.Current = settingsB.Current;
            easySwitchPortB.Remaining = settingsB.Remaining;
            easySwitchPortB.Status = "Active";

            return easySwitchPorts;
        }

        /// <summary>
        /// Concatenates Get for every stored switch in the order GetEasySwitches returns them,
        /// giving two entries per switch; with no stored switches the list is empty.
        /// </summary>
        public List<EasySwitchPortApplied> GetAll()
        {
            var dbEasySwitches = _fileMockRepository.GetEasySwitches();
            var easySwitchPorts = new List<EasySwitchPortApplied>();
            foreach(var easySwitch in dbEasySwitches)
            {
                easySwitchPorts.AddRange(Get(easySwitch.NeuronID));
            }

            return easySwitchPorts;
        }

        /// <summary>
        /// Rebuilds the whole switch through Get and returns the first entry whose Port equals
        /// thisPort, or null when none matches.
        /// </summary>
        public EasySwitchPortApplied GetPort(string neuronId, PortSelectionList thisPort)
        {
            var easySwitchPorts = Get(neuronId);
            foreach (var easySwitchPort in easySwitchPorts)
            {
                if (easySwitchPort.Port == thisPort)
                {
                    return easySwitchPort;
                }
            }

            return null;
        }

        /// <summary>
        /// Only logs; the stored record stays in place, so the switch still appears in GetAll and
        /// DeviceList.
        /// </summary>
        public void Delete(string neuronId)
        {
            _log.Debug("Switch deleted from smart server, NeuronID: {0}", neuronId);
        }

        public void Add(string neuronId, string imageAPB, string templateXIF)
        {
        }


        /// <summary>
        /// portId 0 selects port A and 1 selects port B; any other value leaves Port at whatever the
        /// parameterless constructor gave it, and that value is then used for the stored lookup
        /// below.
        /// </summary>
        public EasySwitchPortApplied ReadOutDataPoints(string neuronId, int portId)
        {
            var reportValues = new EasySwitchPortApplied();
            reportValues.NeuronID = neuronId;
            if (portId == 0)
            {
                reportValues.Port = PortSelectionList.A;
            }
            else if (portId == 1)
            {
                reportValues.Port = PortSelectionList.B;
            }

            // Amps - 0 - 200
            reportValues.Current = _random.Next(0, 201);

            // Hours remaining dimming
            var dbEasySwitchData = _fileMockRepository.Get(neuronId);
            // Current varies on every call, while Remaining comes from the stored record, so it
            // stays the same until the stored data changes.
            var device = _easySwitchFactory.GetDevice(dbEasySwitchData);
            reportValues.Remaining = device.GetPort(reportValues.Port).Applied.Remaining; // Real Info

            return reportValues;
        }

        public void Connect()
        {
            _log.Debug("Connected to mock repository.");
        }

        /// <summary>
        /// Always true, so a connection check against this mock never fails; IsAvailable behaves
        /// the same.
        /// </summary>
        public bool Connected()
        {
            return true;
        }



        public void CheckIfConnected()
        {
        }

        public void ChangeIpAddress(string value)
        {
        }

        public void Dispose()
        {
        }

        public bool IsAvailable()
        {
            return true;
        }

        public void UpdateXif()
        {
            _log.Info("Updating XIF on swithes....");
        }

        public void Reset(string neuronId)
        {
            _log.Info("Reset neuronID: {0}", neuronId);
        }

        public void SetSytemLogging(EventLog systemLog)
        {
        }

        /// <summary>
        /// Takes the NeuronID of every Port A entry from GetAll, so each switch's ID appears once.
        /// </summary>
        public List<string> DeviceList()
        {
            List<string> listDevices = new List<string>();
            var all = GetAll().FindAll(p => p.Port == PortSelectionList.A);
            foreach(var item in all)
            {
                listDevices.Add(item.NeuronID);
            }
            return listDevices;
        }

        public void RemoveNetwork()
        {
        }

        public void RebootServer()
        {
        }
    }
}
