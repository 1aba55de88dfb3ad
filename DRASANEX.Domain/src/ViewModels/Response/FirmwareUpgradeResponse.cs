/*
 * Base response that adds one text field, StepProcess, for an upgrade step.
 */
namespace DRASANEX.Domain.ViewModels.Response
{
    using System;
    [Serializable]
    public class FirmwareUpgradeResponse : BaseResponse
    {
        public string StepProcess { get; set; }
    }
}
