/*
 * Selects which maintenance task to run; TaskChanged marks whether Task was supplied rather than
 * left at its default.
 */
using System.ComponentModel;

using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.Parameters
{
    public class SystemMaintenance : BaseParameter
    {
        [DefaultValue(SystemMaintenanceActionList.UpdateXif)]
        public SystemMaintenanceActionList Task { get; set; }
        public bool TaskChanged { get; set; }
    }
}
