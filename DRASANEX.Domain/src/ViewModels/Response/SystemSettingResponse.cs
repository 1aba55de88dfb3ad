using System;
using DRASANEX.Domain.ViewModels.DBTables;


namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class SystemSettingResponse: BaseResponse
    {
        /// <summary>
        /// Data To be Displayed
        /// </summary>
        public DBTableSystemSettings SystemSettings { get; set; }

        public SystemSettingResponse()
        {
        }
    }

}
