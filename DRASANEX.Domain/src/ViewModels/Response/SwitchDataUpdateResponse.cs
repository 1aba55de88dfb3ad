/*
 * Returns the outcome of a switch data update: run time, port and base current, new duration, and
 * the request echoed back in TheRequest.
 */
using System;
using DRASANEX.Domain.ViewModels.Request;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class SwitchDataUpdateResponse : BaseResponse
    {
        public SwitchDataUpdateResponse()
        {
            this.UpdateRunForInSeconds = false;
            // A blank request keeps TheRequest non-null when no request is copied in.
            this.TheRequest = new SwitchDataUpdateRequest();
        }


        public double RunForInSeconds { get; set; }


        public string NeuronIdPortId { get; set; }

        public bool UpdateRunForInSeconds { get; set; }


        public SwitchDataUpdateRequest TheRequest { get; set; }


        public decimal PortCurrent { get; set; }

        public decimal BaseCurrent { get; set; } 


        public string NewDuration { get; set; }

    }

}
