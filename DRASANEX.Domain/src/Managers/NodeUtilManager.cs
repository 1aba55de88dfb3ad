/*
 * Runs the external node utility through the repository, then has a factory built on the same
 * repository gather the resulting device list. It logs how many of those devices are new and how
 * many there are in all, and returns that list.
 */
using System.Collections.Generic;

using DRASANEX.CrossCutter.Logging;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Domain.Managers
{
    public class NodeUtilManager
    {
        private NodeUtilFactory _factory;
        private INodeUtil _repository;

        protected LogService _log;

        public NodeUtilManager(INodeUtil repository)
        {
            _log = new LogService(this.GetType());

            _repository = repository;
            _factory = new NodeUtilFactory(repository);
        }

        public List<DBTableNodeUtilDevice> RunProcessAndExtractSwitchData()
        {
            _log.Info("Starting - Nodeutil process.");
            _log.Debug("Running nodeutil.exe");

            _repository.RunNodeUtil();
            
            _log.Debug("Nodeutil process completed.  Extracting details from output files.");

            _factory.GetListOfDevices();

            int count = 0;

            // A failure while counting new devices is swallowed and logged as none found, so the
            // device list is still returned.
            try
            {
                count = _factory.GetNewSwitches(_factory.DeviceList).Count;
                _log.Info("{0} new devices found on the network.", count);
            }
            catch { _log.Info("No new devices found on the network."); }
   
            _log.Info("{0} devices found on the network.", _factory.DeviceList.Count);

            return _factory.DeviceList;
        }
    }
}
