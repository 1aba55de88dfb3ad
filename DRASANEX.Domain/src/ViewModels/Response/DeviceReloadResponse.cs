/*
 * Device reload reply that tracks two load steps and an overall load status. The constructor calls
 * Reset, so a new reply starts with both steps NotSet, the status Waiting and ProcessStatus
 * NotSet. Ready is true only when both steps are Completed. Create uses an object initializer,
 * which runs after the constructor, so its arguments replace the values set by Reset.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using DRASANEX.Domain.ViewModels.Enums;
    using System;

    [Serializable]
    public class DeviceReloadResponse : DeviceResponse
    {
        public DeviceReloadResponse()
        {
            this.Reset();
        }

        public string ProgrammID { get; set; }

        public DeviceStepLoadingStatusType ApbLoaded { get; set; }

        public DeviceStepLoadingStatusType Commissioned { get; set; }

        public bool Ready
        {
            get
            {
                // E.g. ApbLoaded Completed with Commissioned NotSet gives false.
                return ApbLoaded == DeviceStepLoadingStatusType.Completed && Commissioned == DeviceStepLoadingStatusType.Completed;
            }
        }

        public DeviceLoadStatusType DeviceLoadStatus { get; set; }

        public string DeviceLoadStatusDisplay
        {
            get
            {
                return DeviceLoadStatus.ToString();
            }
        }

        /// <summary>
        /// Calls base.Reset first, which puts ProcessStatus back to NotSet, then resets the fields
        /// this class adds.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.ApbLoaded = DeviceStepLoadingStatusType.NotSet;
            this.Commissioned = DeviceStepLoadingStatusType.NotSet;
            this.DeviceLoadStatus = DeviceLoadStatusType.Waiting;
        }

        public static DeviceReloadResponse Create(string neuronId, DeviceStepStatusType processStatus, DeviceLoadStatusType status)
        {
            return new DeviceReloadResponse { ProcessStatus = processStatus, NeuronID = neuronId, DeviceLoadStatus = status };
        }
    }
}
