/*
 * Contract to call RunNodeUtil and build the existing DBTableNodeUtilDevice list.
 */
using DRASANEX.Domain.ViewModels.DBTables;
using System.Collections.Generic;

namespace DRASANEX.Domain
{
    public interface INodeUtil
    {
        List<DBTableNodeUtilDevice> BuildExistingDeviceList();

        void RunNodeUtil();
    }
}
