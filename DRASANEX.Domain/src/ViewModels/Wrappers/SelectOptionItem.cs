/*
 * Text and value pair for a selection list, built either from two given strings or from an
 * EasySwitch table row.
 */
using System;
using DRASANEX.Domain.ViewModels.Web.DTO;

namespace DRASANEX.Domain.ViewModels.Wrappers
{
    [Serializable]
    public class SelectOptionItem
    {

        public SelectOptionItem()
        {
        }

        public SelectOptionItem(string text, string value)
        {
            this.Text = text;
            this.Value = value;
        }

        public SelectOptionItem(DTODataTableRow_EasySwitch easyswitch)
        {
            // Value takes the same 'neuron_port' form that SwitchIdentification.SetNeuronPortId
            // parses. Text falls back to it when the port has no description.
            this.Value = string.Format("{0}_{1}", easyswitch.NeuronID, easyswitch.PortId);
            this.Text = this.Value;

            if(easyswitch.PortDescription != null && easyswitch.PortDescription.Length > 0)
            {
                this.Text = easyswitch.PortDescription;
            }
        }

        public string Text { get; set; }

        public string Value { get; set; }
    }
}
