/*
 * Tracks a group port's action code and identity; IsActive is true only when Actions equals 3.
 */
using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
    [Serializable]
    public class DBTableGroupPort
    {
        public DBTableGroupPort()
        {
        }

        public int Actions { get; set; }
        public string NeuronId { get; set; }
        public string PortDescription { get; set; }

        
        public string LastTimeActioned { get; private set; }
        /// <summary>
        /// Sets Actions to 1 and records "NeuronId - PortDescription", e.g. "N1 - Pump", before
        /// blanking both fields; blanking first would record " - ".
        /// </summary>
        public void Clear()
        {
            Actions = 1;
            LastTimeActioned = string.Format("{0} - {1}", NeuronId, PortDescription);
            NeuronId = string.Empty;
            PortDescription = string.Empty;            
        }

        public bool IsActive
        {
            get
            {                
                return Actions == 3;
            }
        }
    }
}
