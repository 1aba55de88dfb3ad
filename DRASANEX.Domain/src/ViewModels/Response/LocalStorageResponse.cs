/*
 * Returns stored switch records; the list is created empty in the constructor, so callers can
 * enumerate it even when nothing was loaded.
 */
using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.DBTables;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class LocalStorageResponse: BaseResponse
    {

        public LocalStorageResponse()
        {
            this.LocalStorageFiles = new List<DBTableEasySwitch>();
        }




        public List<DBTableEasySwitch> LocalStorageFiles { get; set; }

    }
}
