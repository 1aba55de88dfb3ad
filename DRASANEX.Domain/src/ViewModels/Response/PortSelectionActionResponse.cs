/*
 * Extends the schedule-save response with whether a port selection action finished and text naming
 * what was done.
 */
using System;

namespace DRASANEX.Domain.ViewModels.Response
{
    /// <summary>
    /// JSON Output from Response Method
    /// </summary>
    [Serializable]
    public class PortSelectionActionResponse: ScheduleNewResponse
    {
        public PortSelectionActionResponse()
        {
            
        }

        public bool ActionCompleted { get; set; }


        public string ActionUndertaken { get; set; }
    } 
}
