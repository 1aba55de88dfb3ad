/*
 * Holds general options: Quiet, which has no Changed flag, and the Action to run, whose
 * ActionChanged flag marks whether it was supplied.
 */
using System;
using System.ComponentModel;

using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.Parameters
{
    public class General : BaseParameter
    {
        [DefaultValue(false)]
        [Description("When 'true' console always outputs actions undertaken.")]
        public bool Quiet { get; set; }

        [DefaultValue(ActionSelectionList.List)]
        public ActionSelectionList Action { get; set; }
        public bool ActionChanged { get; set; }
    }
}
