/*
 * Keeps a list of register entries, each pairing a neuron id with a program id. Reset swaps in a
 * new empty list, and the constructor also calls it so Add never meets null.
 */
namespace DRASANEX.Domain.ViewModels.OpenLNS
{
    using System.Collections.Generic;

    public class OpenLnsItemRegisterCollection
    {
        public OpenLnsItemRegisterCollection()
        {
            Reset();
        }

        public List<OpenLnsItemRegister> ItemRegisterList { get; private set; }

        public void Reset()
        {
            ItemRegisterList = new List<OpenLnsItemRegister>();
        }

        public void Add(string neuronId, string programId)
        {
            ItemRegisterList.Add(new OpenLnsItemRegister(neuronId, programId));
        }

        public void Add(OpenLnsItemRegister item)
        {
            ItemRegisterList.Add(item);
        }

        public List<string> GetNeuronIdList()
        {
            // Returns a new list in register order, so changing it leaves the collection
            // untouched, and duplicates stay.
            var result = new List<string>();
            foreach (var item in ItemRegisterList)
            {
                result.Add(item.NeuronId);
            }
            return result;
        }
    }
}
