using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
	/// <summary>
	/// Class DBTableEasySensor.
	/// </summary>
	[Serializable]
	public class DBTableEasySensor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DBTableEasySensor"/> class.
		/// </summary>
		public DBTableEasySensor()
		{
			this.Configuration = new DBTableSensorConfig();
			this.Reading = new DBTableSensorReading();
		}

		/// <summary>
		/// Gets or sets the file version number.
		/// </summary>
		/// <value>The file version number.</value>
		public int FileVersionNumber { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is deleted.
		/// </summary>
		/// <value><c>true</c> if this instance is deleted; otherwise, <c>false</c>.</value>
		public bool IsDeleted { get; set; }

		public string Firmware { get; set; }

		/// <summary>
		/// Gets or sets the neuron identifier.
		/// </summary>
		/// <value>The neuron identifier.</value>
		public string NeuronID { get; set; }

		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string Description { get; set; }
        
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The display name.</value>
        public string StatusValue { get; set; }

		public int Status
		{
			get
			{
				if (String.IsNullOrWhiteSpace(this.StatusValue))
				{
					return 0;
				}

				if (this.StatusValue.IndexOf("Active", StringComparison.OrdinalIgnoreCase) > -1)
				{
					return 2;
				}

				return 1;
			}
		}

		/// <summary>
		/// Has to store as a string in IDB
		/// </summary>
		public string Status_StringValue => this.Status.ToString();

		/// <summary>
		/// Gets the configuration.
		/// </summary>
		/// <value>The configuration.</value>
		public DBTableSensorConfig Configuration { get; set; }

		/// <summary>
		/// Gets the reading.
		/// </summary>
		/// <value>The reading.</value>
		public DBTableSensorReading Reading { get; set; }
	}
}
