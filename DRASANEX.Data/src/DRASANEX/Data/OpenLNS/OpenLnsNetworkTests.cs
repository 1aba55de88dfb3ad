/*
 * Runs a manual hardware check over an OpenLNS network. For each application device on the wrapped
 * network, it looks up the "PortA" and "PortB" network variables and writes one fixed "on at 12 V"
 * port setting into each, logging every step. The constructor rejects a null network, and
 * EasySwitchTest_Basic is the public entry point. If one device fails, the error is logged and the
 * loop goes on to the next device.
 */
using System;
using Echelon.LNS.Interop;

using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Response;

namespace DRASANEX.Data.OpenLNS
{
    public class OpenLnsNetworkTests
    {
        private OpenLnsNetwork openLnsNetwork;
        private readonly LogService log;

        /// <summary>
        /// A null network throws OpenLnsException here, so the test methods can use openLnsNetwork
        /// without checking it.
        /// </summary>
        public OpenLnsNetworkTests(OpenLnsNetwork networkToTest)
        {
            log = new LogService(GetType());
            if (networkToTest == null)
            {
                throw new OpenLnsException("Network supplied is NULL and can't be used.");
            }
            openLnsNetwork = networkToTest;
        }
        public void EasySwitchTest_Basic()
        {
            EasySwitchTest_Ports();
        }
        /// <summary>
        /// Builds the payload used for every write: switched on, 12 V, dimming 100, run time
        /// 5000.0, no cycling and zero cycle times.
        /// </summary>
        private EasySwitchPortApplied easySwitchPort_On_VoltsTwelve()
        {
            var port = new EasySwitchPortApplied();
            port.Activate = SwitchState.EA_Activity_On;

            port.Voltage = VoltageType.EA_Voltage_12;
            port.Dimming = 100;
            port.DimmingPosition = DimmingType.EA_Dim_Nil;
            port.RunTime = 5000.0;
            port.Cycling = SwitchState.EA_Activity_Nil;
            port.CycleOnFor = 0.0;
            port.CycleOffFor = 0.0;
            port.SurgeDelay = (ushort)SurgeDelay.oneAtATime;
            port.AlarmTrigger = (ushort)AlarmTrigger.OneUnsuccessfulAttempt;

            return port;
        }
        private void EasySwitchTest_Ports()
        {
            var port = easySwitchPort_On_VoltsTwelve();
            var devices = openLnsNetwork.AppDeviceList();
            // With a bound of 1 the body runs only for i == 0, so the ternary below sets 12 V.
            for (int i = 0; i < 1; i++)
            {
                port.Voltage = (i == 0) ? VoltageType.EA_Voltage_12 : VoltageType.EA_Voltage_24;
                foreach (LcaAppDevice device in devices)
                {
                    try
                    {
                        // The same port object is reused for every device, and NeuronID is
                        // overwritten each time so the log lines name the current device.
                        port.NeuronID = device.Name;
                        var portA = openLnsNetwork.DeviceFindNetWorkVariable(device, "PortA");
                        easySwitchTest_ActivatePort(port, portA);
                        var portB = openLnsNetwork.DeviceFindNetWorkVariable(device, "PortB");
                        easySwitchTest_ActivatePort(port, portB);
                    }
                    catch (Exception e)
                    {
                        log.Error("EasySwitch Test - NeuronID: {0} | Error: {1}", device.Name, e.Message);
                    }
                }
                // Waits 5000 ms after each full pass over the device list.
                System.Threading.Thread.Sleep(5000);
            }
        }
        private void easySwitchTest_ActivatePort(EasySwitchPortApplied portData, LcaNetworkVariable port)
        {
            if (port != null)
            {
                log.Info("EasySwitch Test - NeuronID: {0} | NV: {1} | {2}", portData.NeuronID, port.Name, portData.GetFormattedValue_EasyPort());
                // The port's formatted string is written to data point 0 of the variable. A
                // variable that was not found only logs an error and does not throw.
                LcaDataPoint dataPoint = port.GetDataPoint(0);
                dataPoint.FormattedValue = portData.GetFormattedValue_EasyPort();
                log.Info("EasySwitch Test - Successful | FormattedValue data written, light should be on");
            }
            else
            {
                log.Error("EasySwitch Test - NeuronID: {0} - Port NetworkVariable was not found", portData.NeuronID);
            }
        }
    }
}
