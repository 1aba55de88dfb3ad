using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using DRASANEX.CrossCutter.Helper;

namespace DRASANEX.Domain.Factories
{
    /// <summary>
    /// Description of NodeUtilFactory.
    /// </summary>
    public class NodeUtilFactory
    {
        private INodeUtil _repository;
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public NodeUtilFactory(INodeUtil repository)
        {
            this._repository = repository;
            DeviceList = new List<DBTableNodeUtilDevice>();            
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Get the list of devices
        /// </summary>
        public List<DBTableNodeUtilDevice> DeviceList { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Query for the list of devices
        /// </summary>
        public void GetListOfDevices()
        {
            DeviceList.AddRange(_repository.BuildExistingDeviceList());
        }
        /// <summary>
        /// Pull out a sublist of the devices as new switches
        /// </summary>
        /// <param name="deviceList"></param>
        /// <returns></returns>
        public List<DBTableNodeUtilDevice> GetNewSwitches(List<DBTableNodeUtilDevice> deviceList)
        {
            var newSwitches = new List<DBTableNodeUtilDevice>();
            foreach(var device in deviceList)
            {
                if(IsProgramIdAllZeros(device))
                {
                    device.IsNew = true;
                    newSwitches.Add(device);
                }
            }
            return newSwitches;
        }
        
        /// <summary>
        /// See if the ID is all zeros, which is a never programmed eSpower switch value
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool IsProgramIdAllZeros(DBTableNodeUtilDevice device)
        {
            var zeros = 0;
            return int.TryParse(device.ProgramId, out zeros) && zeros == 0;
        }            
        #endregion
    }
}
