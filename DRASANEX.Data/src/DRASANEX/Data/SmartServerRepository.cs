/*
 * Exposes the network server's switch operations as a repository: it reads both port states of a
 * device, writes a state, dimming or time-delay value to the data point the request selects, and
 * adds, resets, removes and lists devices. Every call goes through the one server object held in
 * _lnsServer, which is either created here or passed in. Writes first start the server when it is
 * not both started and holding an open network, while reads and device management use it as is. An
 * optional event log, set through SetSytemLogging, is handed to the server as well and records
 * each start and stop made here.
 */
using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.CrossCutter.Validation;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using Echelon.LNS.Interop;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace DRASANEX.Data
{
    public class SmartServerRepository : ISmartServerRepository, IDisposable
    {
        #region class init, properties, and settings        
        private LogService _log;
        /// <summary>
        /// Stays null until SetSytemLogging is called, so start and stop entries are written only
        /// after that call.
        /// </summary>
        private EventLog _systemLog;  
        /// <summary>
        /// Public field; every operation below goes through this server object.
        /// </summary>
        public EchelonOpenLnsServer _lnsServer;

        /// <summary>
        /// Data point names on each device: the plain port names carry the switch state, and the
        /// Status, DimAdj and TimeAdj variants carry status, dimming and time-delay values, one of
        /// each per port.
        /// </summary>
        public const string EASYPORT_PORTA = "PortA";
        public const string EASYPORT_PORTB = "PortB";
        public const string EASYPORT_PORTA_Status = "PortAStatus";
        public const string EASYPORT_PORTB_Status = "PortBStatus";
        public const string EASYPORT_PORTA_DimAdj = "PortADimAdj";
        public const string EASYPORT_PORTB_DimAdj = "PortBDimAdj";
        public const string EASYPORT_PORTA_TimeAdj = "PortATimeAdj";
        public const string EASYPORT_PORTB_TimeAdj = "PortBTimeAdj";

        public SmartServerRepository()
        {
            _log = new LogService(GetType());
            _lnsServer = new EchelonOpenLnsServer();
        }
        /// <summary>
        /// Uses the given server object instead of creating one, so the caller decides its lifetime
        /// and setup.
        /// </summary>
        public SmartServerRepository(EchelonOpenLnsServer lnsServer)
        {
            _log = new LogService(GetType());
            _lnsServer = lnsServer;
        }
        public bool IsAvailable() => _lnsServer.LnsSmartServerIsAvailable;
        /// <summary>
        /// Stops the server whether or not an event log is set; the log entry is written before the
        /// stop only when one is.
        /// </summary>
        public void Dispose()
        {
            if (_systemLog != null)
            {
                _systemLog.WriteEntry("Stopping LNS Server.");
            }
            _lnsServer.Stop();
        }

        public void Connect()
        {
            if (_systemLog != null)
            {
                _systemLog.WriteEntry("Starting LNS Server.");
            }
            _lnsServer.Start();
        }

        /// <summary>
        /// Both conditions are required, so a started server without an open network counts as
        /// disconnected and CheckIfConnected calls Start again.
        /// </summary>
        public bool Connected()
        {
            return _lnsServer.IsStarted && _lnsServer.IsNetworkOpen;
        }

        public void CheckIfConnected()
        {
            if (!Connected())
            {
                Connect();
            }
        }
        #endregion

        #region Read Data

        /// <summary>
        /// Checks the connection once up front, and each inner Write checks again. An empty list
        /// writes nothing but still starts the server if it is not connected.
        /// </summary>
        public void Write(List<EasySwitchPortApplied> values)
        {
            CheckIfConnected();
            foreach (EasySwitchPortApplied value in values)
            {
                this.Write(value);
            }
        }

        public void Write(EasySwitchPortApplied value)
        {
            CheckIfConnected();

            // The connection check above runs before this null check, so a null value can still
            // start the server before the exception is thrown.
            if (value == null)
            {
                throw new NullReferenceException("Smart server 'write' process requires and 'EasySwitchPort' object, which was missing.");
            }

            if (string.IsNullOrWhiteSpace(value.NeuronID))
            {
                throw new SmartServerException("The 'EasySwitchPort.NeuronId' is missing and must be entered.");
            }

            string formattedValue = null;
            string ftpMemberName = null;
            // The request action chooses both the formatting method and the data point: dimming
            // goes to PortADimAdj or PortBDimAdj, time delay to PortATimeAdj or PortBTimeAdj, and
            // any other action writes the port state to PortA or PortB. For example, a
            // TimeDelayAdjustment on PortB writes GetFormattedValue_TimeAdj's text to
            // PortBTimeAdj.
            if (value.RequestAction == SwitchRequestActionType.UpdateDimming)
            {
                formattedValue = value.GetFormattedValue_DimUpdate();
                // Any port value other than PortA falls to the PortB member here.
                ftpMemberName = value.Port == PortSelectionList.A 
                    ? EASYPORT_PORTA_DimAdj 
                    : EASYPORT_PORTB_DimAdj;
            }
            else if (value.RequestAction == SwitchRequestActionType.TimeDelayAdjustment)
            {
                formattedValue = value.GetFormattedValue_TimeAdj();
                ftpMemberName = value.Port == PortSelectionList.A 
                    ? EASYPORT_PORTA_TimeAdj 
                    : EASYPORT_PORTB_TimeAdj;
            }
            else
            {
                formattedValue = value.GetFormattedValue_EasyPort();
                ftpMemberName = EASYPORT_PORTA;
                if (value.Port == PortSelectionList.B)
                {
                    ftpMemberName = EASYPORT_PORTB;
                }
            }

            if (string.IsNullOrWhiteSpace(ftpMemberName))
            {
                throw new EasySwitchException("When writing value for NeuronID: {0} - Port: {1}, the value was empty which is an unexpected result.", value.NeuronID, value.Port.ToString());
            }

            _log.Debug("_lnsServer.WriteData(value.NeuronID[{0}], ftpMemberName[{1}], formattedValue[{2}])", value.NeuronID, ftpMemberName, formattedValue);
            _lnsServer.WriteData(value.NeuronID, ftpMemberName, formattedValue);
        }

        /// <summary>
        /// Always builds exactly two entries, PortA first and then PortB, each filled from its own
        /// state data point and stamped with the same id; no connection check is made here.
        /// </summary>
        public List<EasySwitchPortApplied> Get(string neuronId)
        {
            _log.Debug("Get(string neuronId[{0}])", neuronId);
            var list = new List<EasySwitchPortApplied>();
            var portA = new EasySwitchPortApplied(PortSelectionList.A);
            var portB = new EasySwitchPortApplied(PortSelectionList.B);
            list.Add(portA);
            list.Add(portB);

            portA.NeuronID = neuronId;
            portB.NeuronID = neuronId;

            portA.SetFormattedData_EasyPort(_lnsServer.ReadData(neuronId, EASYPORT_PORTA));
            portB.SetFormattedData_EasyPort(_lnsServer.ReadData(neuronId, EASYPORT_PORTB));

            return list;
        }

        /// <summary>
        /// Reads every device the server lists, adding two entries per device in list order, so
        /// three devices give six entries and an empty device list gives an empty result.
        /// </summary>
        public List<EasySwitchPortApplied> GetAll()
        {
            var allList = new List<EasySwitchPortApplied>();
            var neuronIdList = _lnsServer.CompleteNeuronIdList();

            foreach (string neuronId in neuronIdList)
            {
                allList.AddRange(Get(neuronId));
            }

            return allList;
        }

        /// <summary>
        /// Reads one port's state data point; a port value other than PortA or PortB returns null
        /// rather than throwing.
        /// </summary>
        public EasySwitchPortApplied GetPort(string neuronId, PortSelectionList thisPort)
        {
            if (thisPort == PortSelectionList.A)
            {
                string rawData = _lnsServer.ReadData(neuronId, EASYPORT_PORTA);
                _log.Debug("lnsServer.ReadData(neuronId[{0}], PortA) = {1}", neuronId, rawData);

                var data = new EasySwitchPortApplied(PortSelectionList.A);
                data.SetFormattedData_EasyPort(rawData);
                data.NeuronID = neuronId;

                return data;
            }

            if (thisPort == PortSelectionList.B)
            {
                string rawData = _lnsServer.ReadData(neuronId, EASYPORT_PORTB);
                _log.Debug("lnsServer.ReadData(neuronId[{0}], PortB) = {1}", neuronId, rawData);

                var data = new EasySwitchPortApplied(PortSelectionList.B);
                data.SetFormattedData_EasyPort(rawData);
                data.NeuronID = neuronId;

                return data;
            }

            return null;
        }

        public void Delete(string neuronId)
        {
            _log.Debug("lnsServer.RemoveDevice(neuronId[{0}])", neuronId);
            _lnsServer.RemoveDevice(neuronId);
        }
        #endregion

        #region Create New Device

        /// <summary>
        /// Validates the id first and throws with the broken rules before the server is touched.
        /// SetXIF runs with its flag set and the folder and file name of the template, and it is
        /// called before AddDevice with the image; null ones keep the configured files.
        /// </summary>
        public void Add(string neuronId, string imageAPB, string templateXIF)
        {
            var _valNeuronID = new ValidateNeuronID(neuronId);
            _valNeuronID.Validate();

            if (_valNeuronID.RulesBroken.HasBrokenRules)
            {
                throw new EasySwitchException(_valNeuronID.RulesBroken.ToString());
            }

            _log.Debug("lnsServer.SetXIF(true, neuronId[{0}], {1})", neuronId, templateXIF);
            _lnsServer.SetXIF(true, neuronId, Path.GetDirectoryName(templateXIF), Path.GetFileName(templateXIF));

            _log.Debug("lnsServer.SetXIF... completed");

            _log.Debug("lnsServer.AddDevice(neuronId[{0}])", neuronId);
            _lnsServer.AddDevice(neuronId, imageAPB);
            
            _log.Debug("lnsServer.AddDevice... completed", neuronId);
        }
        #endregion

        #region Get Status

        /// <summary>
        /// A portId of 1 selects PortBStatus; every other value, including 0 and negatives, reads
        /// PortAStatus.
        /// </summary>
        public EasySwitchPortApplied ReadOutDataPoints(string neuronId, int portId)
        {
            var portDataToRead = EASYPORT_PORTA_Status;
            if (portId.Equals(1))
            {
                portDataToRead = EASYPORT_PORTB_Status;
            }

            string rawData = _lnsServer.ReadData(neuronId, portDataToRead);
            _log.Debug("_lnsServer.ReadData(neuronId[{0}], portDataToRead[{1}]) = {2}", neuronId, portDataToRead, rawData);

            // NOTE: Don't specify port, because 'portDataToRead' variable contains the correct port.
            var applied = new EasySwitchPortApplied();
            applied.SetFormattedValue_Status(rawData);

            return applied;
        }

        /// <summary>
        /// Calls Start directly rather than going through the connection check, then reuploads the
        /// template and updates the system with null arguments.
        /// </summary>
        public void UpdateXif()
        {
            _lnsServer.Start();
            _lnsServer.ReuploadXIfAndUpdateSystem(null, null);
        }

        public void Reset(string neuronId)
        {
            _lnsServer.Reset(neuronId);
        }

        /// <summary>
        /// Sets the log both here and on the server, so the start and stop entries from this class
        /// and the server's own entries go to the same event log.
        /// </summary>
        public void SetSytemLogging(EventLog systemLog)
        {
            _systemLog = systemLog;
            _lnsServer.SetSystemLogging(systemLog);
        }
        #endregion

        /// <summary>
        /// Returns the server's list as it comes; GetAll iterates the same call.
        /// </summary>
        public List<string> DeviceList()
        {
            return _lnsServer.CompleteNeuronIdList();
        }

        public void RemoveNetwork()
        {
            _lnsServer.DeleteNetwork();
        }

        /// <summary>
        /// Always throws, whatever the server's state.
        /// </summary>
        public void RebootServer()
        {
            throw new NotSupportedException("Rebooting the smart server is not supported.");
        }
    }
}
