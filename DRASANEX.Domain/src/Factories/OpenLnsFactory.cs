using DRASANEX.CrossCutter.Exceptions;
using DRASANEX.CrossCutter;
using DRASANEX.Domain.Message;
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels;
using DRASANEX.Domain.ViewModels.DBTables;
using DRASANEX.Domain.ViewModels.DataPoints;
using DRASANEX.Domain.ViewModels.Enums;
using System;

namespace DRASANEX.Domain.Factories
{
    /// <summary>
    /// Description of OpenLnsFactory.
    /// </summary>
    public class OpenLnsFactory
    {
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public OpenLnsFactory()
        {
            
        }
        #endregion
    }
}
