using System.Collections.Generic;
using System.Linq;

namespace DRASANEX.Domain.ViewModels
{
    /// <summary>
    /// Next runs of EasySwitchControl ports started by their groups
    /// </summary>
    public class EasySwitchNextRuns : List<EasySwitchNextRun>
    {
        /// <summary>
        /// The earliest next run of a port
        /// </summary>
        /// <returns>EasySwitchNextRun or null when the port has none</returns>
        public EasySwitchNextRun NextSchedule(string neuronId, string portId)
        {
            return this.Where(w => w.neuronId == neuronId && w.portId == portId && w.nextStartTime != null)
                .OrderBy(o => o.nextStartTime)
                .FirstOrDefault();
        }
    }
}
