/*
 * Builds a SwitchRuntime from the switch's main port and the purge, diverter and pump ports that
 * main port identifies. Each port is loaded from the shared repository's switch data, and its
 * applied duration is updated from the repository's sun rise/set request. Any missing link gives a
 * null port instead of an exception.
 */
using DRASANEX.Domain;
using DRASANEX.Domain.Factories;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.App.Manager {
    public class SwitchRuntimeCalculator {
        private SharedApplicationRepository _sharedRepository { get; set; }
        private DBTableEasySwitchFactory _factory { get; set; }

        public SwitchRuntimeCalculator(SharedApplicationRepository sharedRepository) {
            _factory = new DBTableEasySwitchFactory();
            _sharedRepository = sharedRepository;
        }

        /// <summary>
        /// Looks up the switch record by NeuronId, then picks the port by PortType. A null at any
        /// step returns null.
        /// </summary>
        public EasySwitchPort GetPort(SwitchIdentification switchId) {
            if (switchId == null) return null;

            DBTableEasySwitch dbSwitch = _sharedRepository.FileDataSwitch.Get(switchId.NeuronId);
            if (dbSwitch == null) return null;

            EasySwitchPort dbPort = _factory.GetPort(dbSwitch, switchId.PortType);
            if (dbPort == null) return null;

            _factory.UpdateDuration(dbPort.Applied, _sharedRepository.SunRiseSetRequest);

            return dbPort;
        }

        public EasySwitchPort GetPort(DBTableEasyPort dbSwitchPort) {
            EasySwitchPort dbPort = _factory.GetPort(dbSwitchPort);
            if (dbPort == null) return null;

            _factory.UpdateDuration(dbPort.Applied, _sharedRepository.SunRiseSetRequest);

            return dbPort;
        }

        public SwitchRuntime Create(SwitchIdentification switchId) {
            EasySwitchPort dbPort = GetPort(switchId);

            // If the main port is null, ?. passes null on, so all three linked ports are null too.
            EasySwitchPort dbPurgePort = GetPort(dbPort?.PurgeIdentification());
            EasySwitchPort dbDiverterPort = GetPort(dbPort?.DiverterIdentification());
            EasySwitchPort dbPumpPort = GetPort(dbPort?.PumpIdentification());

            SwitchRuntime runtime = new SwitchRuntime();
            runtime.Initalise(dbPort, dbPurgePort, dbDiverterPort, dbPumpPort);

            return runtime;
        }
    }
}
