/*
 * Disposable contract for an OpenLNS-backed device store. It covers connection control, XIF
 * updates, device discovery and listing, adding, readding and deleting devices, and reading and
 * writing switch port values.
 */
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using DRASANEX.Domain.ViewModels.OpenLNS;
using DRASANEX.Domain.ViewModels.Web.DTO;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DRASANEX.Domain
{
    public interface IOpenLnsRepository : IDisposable
    {
        void SetSytemLogging(EventLog systemLog);
        bool IsAvailable();
        void Connect(OpenLnsSettings settings);
        bool Connected();
        void CheckIfConnected();
        /// <summary>
        /// temporary defaults to false, so Disconnect() means the same as Disconnect(false).
        /// </summary>
        void Disconnect(bool temporary = false);

        void Reconnect();

        void Reset();

        void UpdateXif(OpenLnsSettings settings);

        void DiscoverDevices(OpenLnsSettings discoverySettings);

        List<OpenLnsDevice> DeviceListInstalled();
        List<OpenLnsDevice> DeviceListUninstalled();

        void ReaddDevices(OpenLnsSettings settings, List<string> neuronidList);
        List<OpenLnsDevice> DeviceListAll();

        /// <summary>
        /// Write, Add and Reset each have overloads. Write takes one port value or a list, Add
        /// takes a neuron id or a DTODeviceInstall, and Reset takes no argument or a neuron id.
        /// </summary>
        void Write(List<EasySwitchPortApplied> values);

        void Write(EasySwitchPortApplied value);

        List<EasySwitchPortApplied> Get(string neuronId);

        List<EasySwitchPortApplied> GetAll();

        EasySwitchPortApplied GetPort(string neuronId, PortSelectionList thisPort);

        void Delete(string neuronId);

        void Add(string neuronId);
        void Add(DTODeviceInstall deviceToInstall);

        EasySwitchPortApplied ReadOutDataPoints(string neuronId, int portId);

        void Reset(string neuronId);
    }
}
