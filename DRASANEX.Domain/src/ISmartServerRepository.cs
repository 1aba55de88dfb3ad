/*
 * Disposable contract for a device server: connection checks, reboot, network removal, device
 * listing, and reading, writing, adding and deleting switch ports by neuron id.
 */
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DRASANEX.Domain
{
    public interface ISmartServerRepository : IDisposable
    {
        bool IsAvailable();

        void Connect();

        bool Connected();

        void CheckIfConnected();

        void RebootServer();

        void Write(List<EasySwitchPortApplied> values);

        void Write(EasySwitchPortApplied value);

        List<EasySwitchPortApplied> Get(string neuronId);

        List<EasySwitchPortApplied> GetAll();

        EasySwitchPortApplied GetPort(string neuronId, PortSelectionList thisPort);

        void Delete(string neuronId);

        /// <summary>
        /// Adding a device here takes imageAPB and templateXIF strings alongside the neuron id.
        /// </summary>
        void Add(string neuronId, string imageAPB, string templateXIF);

        EasySwitchPortApplied ReadOutDataPoints(string neuronId, int portId);
        void UpdateXif();
        void Reset(string neuronId);
        void SetSytemLogging(EventLog systemLog);
      
        List<string> DeviceList();

        void RemoveNetwork();
    }
}
