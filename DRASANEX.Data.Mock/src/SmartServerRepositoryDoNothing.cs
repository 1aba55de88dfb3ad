/*
 * Stands in for the smart server repository with no server behind it. Connected and IsAvailable
 * report true, and DeviceList returns a new empty list. The port reads Get, GetAll, GetPort and
 * ReadOutDataPoints return null. The add, delete, connect, write and network commands do nothing.
 */
using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DRASANEX.Data.Mock
{
    public class SmartServerRepositoryDoNothing : ISmartServerRepository, IDisposable
    {
        public void Add(string neuronId, string imageAPB, string templateXIF)
        {
        }

        public void CheckIfConnected()
        {
        }

        public void Connect()
        {
        }

        public bool Connected()
        {
            return true;
        }

        public void Delete(string neuronId)
        {
        }

        public List<string> DeviceList()
        {
            // A new list is returned on each call, holding no NeuronIDs.
            return new List<string>();
        }

        public void Dispose()
        {
        }

        public List<EasySwitchPortApplied> Get(string neuronId)
        {
            // This returns null rather than an empty list, so callers must check for null before
            // iterating.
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

        public void RebootServer()
        {
            throw new System.NotImplementedException();
        }

        public void RemoveNetwork()
        {
        }

        public void Reset(string neuronId)
        {
            throw new NotImplementedException();
        }

        public void SetSytemLogging(EventLog systemLog)
        {
            throw new NotImplementedException();
        }

        public void UpdateXif()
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
