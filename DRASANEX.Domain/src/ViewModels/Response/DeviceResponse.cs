/*
 * Base for device process replies, holding the step status, a message and the NeuronID. Its
 * constructor does not call Reset, so ProcessStatus starts at the enum default until Reset runs or
 * a value is set.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;

    [Serializable]
    public class DeviceResponse : BaseResponse
    {
        public DeviceResponse() { }

        /// <summary>
        /// Subclasses that override this should call base.Reset so that ProcessStatus is cleared
        /// too.
        /// </summary>
        public virtual void Reset()
        {
            this.ProcessStatus = DRASANEX.Domain.ViewModels.Enums.DeviceStepStatusType.NotSet;
        }

        /// <summary>
        /// This tells us what step the process is at.
        /// So we can pass back to the client what is going on
        /// </summary>
        public DRASANEX.Domain.ViewModels.Enums.DeviceStepStatusType ProcessStatus { get; set; }

        /// <summary>
        /// This is used for sending back various error messages
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// This is used for sending back the device NeuronID
        /// </summary>
        public string NeuronID { get; set; }

        /// <summary>
        /// Enum member name of ProcessStatus, worked out on each read.
        /// </summary>
        public string ProcessStatusDisplay
        {
            get
            {
                return ProcessStatus.ToString();
            }
        }
    }
}
