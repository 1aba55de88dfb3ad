/*
 * Stands in for the OpenLNS repository without any network, and every method either does nothing
 * or returns a fixed answer. Connected and IsAvailable always report true, and the device list
 * methods return new empty lists. The port reads Get, GetAll, GetPort and ReadOutDataPoints return
 * null, so a caller using this class must handle null rather than an empty list.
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
    public class OpenLnsServerRepositoryDoNothing : IOpenLnsRepository, IDisposable
    {
        public void Add(string neuronId)
        {
        }

        public void Add(DTODeviceInstall deviceToInstall)
        {
        }

        public void CheckIfConnected()
        {
        }

        public void Connect(OpenLnsSettings settings)
        {
        }

        public bool Connected()
        {
            // This is always true, so the connection never appears lost even though Connect does
            // nothing.
            return true;
        }

        public void Delete(string neuronId)
        {
        }

        public List<OpenLnsDevice> DeviceListInstalled()
        {
            // A fresh list is returned on each call, so a caller may add to it without affecting
            // later calls.
            return new List<OpenLnsDevice>();
        }

        public List<OpenLnsDevice> DeviceListUninstalled()
        {
            return new List<OpenLnsDevice>();
        }

        public void ReaddDevices(OpenLnsSettings settings, List<string> neuronidList)
        {
        }

        public List<OpenLnsDevice> DeviceListAll()
        {
            return new List<OpenLnsDevice>();
        }
        /// <summary>
        /// The temporary flag is ignored.
        /// </summary>
        public void Disconnect(bool temporary = false)
        {
        }

        public void DiscoverDevices(OpenLnsSettings discoverySettings)
        {
        }

        /// <summary>
        /// Nothing is held, so Dispose has nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        public List<EasySwitchPortApplied> Get(string neuronId)
        {
            // This returns null, not an empty list, unlike the device list methods above.
            return null;
        }

        public List<EasySwitchPortApplied> GetAll()
        {
            return null;
        }

        public EasySwitchPortApplied GetPort(string neuronId, PortSelectionList thisPort)
        {
            return null;
        }

        public bool IsAvailable()
        {
            return true;
        }

        public EasySwitchPortApplied ReadOutDataPoints(string neuronId, int portId)
        {
            return null;
        }

        public void Reconnect()
        {
        }

        public void Reset()
        {
        }

        public void Reset(string neuronId)
        {
        }

        public void SetSytemLogging(EventLog systemLog)
        {
        }

        public void UpdateXif(OpenLnsSettings settings)
        {
        }

        public void Write(EasySwitchPortApplied value)
        {
        }

        public void Write(List<EasySwitchPortApplied> values)
        {
        }
    }
}
