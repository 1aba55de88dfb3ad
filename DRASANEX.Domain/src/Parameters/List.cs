/*
 * Holds options for a list action: which status to include, how to show results, what to find by,
 * a free-text sort key and an ID. Only ID has a Changed flag, and SortBy has no default.
 */
using System.ComponentModel;

using DRASANEX.Domain.ViewModels.Enums;

namespace DRASANEX.Domain.Parameters
{
    public class List : BaseParameter
    {
        [DefaultValue(ControlStatusSelectionList.Both)]
        public ControlStatusSelectionList Status { get; set; }

        [DefaultValue(OutputDisplaySelectionList.Simple)]
        public OutputDisplaySelectionList Show { get; set; }

        [DefaultValue(FindBySelectionList.All)]
        public FindBySelectionList FindBy { get; set; }

        public string SortBy { get; set; }

        [DefaultValue("0-0-0-0-0-0")]
        public string ID { get; set; }
        public bool IDChanged { get; set; }
    }
}
