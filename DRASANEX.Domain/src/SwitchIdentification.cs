namespace DRASANEX.Domain
{

    [System.Serializable]
    public class SwitchIdentification
    {
        /// <summary>
        /// Constructor Initialises data
        /// </summary>
        public SwitchIdentification()
        {
            PortId = -1;
            ProcessExecuted = "Manual";
            ProcessExecutedBy = "Unknown";
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="neuronId">Neuron ID (Required)</param>
        /// <param name="portId">Port ID (Required)</param>
        public SwitchIdentification(string neuronId, int portId)
        {
            ChangeNeuronId(neuronId);
            ChangePortId(portId);
        }

        /// <summary>
        /// Overloaded Constructor
        /// </summary>
        /// <param name="neuronPortId">This is a '_' delimited value eg: 'id_port'</param>
        public SwitchIdentification(string neuronPortId)
        {
            SetNeuronPortId(neuronPortId);
        }


        public string NeuronId { get; private set; }

        public int PortId { get; private set; }

        /// <summary>
        /// Resets the data back to initial state
        /// </summary>
        protected void reset()
        {
            NeuronId = string.Empty;
            PortId = -1;
        }

        /// <summary>
        /// Loads the NeuronId but checks the value parsed
        /// </summary>
        public void ChangeNeuronId(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                NeuronId = string.Empty;
                return;
            }

            NeuronId = value;
        }

        /// <summary>
        /// Loads the PortId but checks the value parsed
        /// </summary>
        public void ChangePortId(int value)
        {
            if(value < 0)
            {
                PortId = -1;
            }
            else if(value > 1)
            {
                PortId = 1;
            }
            else
            {
                PortId = value;
            }
        }

        /// <summary>
        /// Checks if item is Valid
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.NeuronId) && this.PortId > -1;
            }
        }

        /// <summary>
        /// Returns the Port Type 
        /// </summary>
        public ViewModels.Enums.PortSelectionList PortType
        {
            get
            {
                return (ViewModels.Enums.PortSelectionList)this.PortId;
            }
        }

        /// <summary>
        /// Sets the Switch Identifier
        /// </summary>
        /// <param name="neuronId">Neuron ID</param>
        /// <param name="port">Port ID (PortSelectionList values)</param>
        public void SetNeuronPortId(string neuronId, ViewModels.Enums.PortSelectionList port)
        {
            ChangeNeuronId(neuronId);
            ChangePortId((int)port);
        }

        /// <summary>
        /// Sets the Switch Identifier
        /// </summary>
        /// <param name="neuronId">Neuron ID</param>
        /// <param name="portId">Port ID</param>
        public void SetNeuronPortId(string neuronId, int portId)
        {
            ChangeNeuronId(neuronId);
            ChangePortId(portId);
        }

        /// <summary>
        /// Sets the Switch Identifier from a '_' delimited string
        /// </summary>
        /// <param name="neuronPortId">This is a '_' delimited value eg: 'id_port'</param>
        public void SetNeuronPortId(string neuronPortId)
        {
            if(string.IsNullOrWhiteSpace(neuronPortId))
            {
                reset();
                return;
            }

            if(!neuronPortId.Contains("_"))
            {
                reset();
                return;
            }

            var parts = neuronPortId.Split('_');
            int portId;
            if(parts.Length != 2 || !int.TryParse(parts[1], out portId))
            {
                reset();
                return;
            }

            ChangeNeuronId(parts[0]);
            ChangePortId(portId);
        }

        public string TaskNameCreate(string prefix, string suffix)
        {
            return string.Format("{0}_{1}_{2}_{3}"
                , prefix
                , this.NeuronId
                , this.PortType.ToString()
                , suffix);
        }

        public string TaskNameEasySwitch(string guidId)
        {
            return this.TaskNameCreate("EasySwitch", guidId);
        }

        /// <summary>
        /// Casts the object into a readable string
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            return string.Format("switch/port: '{0}/{1}'", this.NeuronId, this.PortType.ToString());
        }

        public string ToStringFrontEndDisplay()
        {
            return string.Format("Switch_{0}_{1}", this.NeuronId, this.PortId);
        }

        /// <summary>
        /// Overridden Equals method to do a comparison between objects
        /// </summary>
        /// <param name="obj">SwitchIdentification</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            //check for null values
            if(obj == null)
            {
                return false;
            }

            //Check object is correct type
            var item = obj as SwitchIdentification;
            if(item == null)
            {
                return false;
            }

            return this.NeuronId == item.NeuronId && this.PortId == item.PortId;
        }

        /// <summary>
        /// Overridden GetHashCode provides efficient hashing for usage of types in hash 
        /// eg. Dictionary key.
        /// </summary>
        /// <returns>Int</returns>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }


        /// <summary>
        /// For logging - information about Origin
        /// </summary>
        public string ProcessExecuted { get; set; }


        /// <summary>
        /// For logging - information about which process has executed this command
        /// </summary>
        public string ProcessExecutedBy { get; set; }

    }

}
