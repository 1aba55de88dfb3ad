/*
 * Returns three option lists, for pumps, diverters and purges, each created empty in the
 * constructor so none is null after construction and a view can bind all three at once.
 */
using System;
using System.Collections.Generic;
using DRASANEX.Domain.ViewModels.Wrappers;


namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class PumpDiverterResponse: BaseResponse
    {
        public PumpDiverterResponse()
        {
            this.Pumps = new List<SelectOptionItem>();
            this.Diverters = new List<SelectOptionItem>();
            this.Purges = new List<SelectOptionItem>();
        }

        public List<SelectOptionItem> Pumps { get; set; }

        public List<SelectOptionItem> Diverters { get; set; }

        public List<SelectOptionItem> Purges { get; set; }

    }
}
