using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
	using CrossCutter.Helper;

	/// <summary>
	/// Class DBTableEasySwitch.
	/// </summary>
	[Serializable]
	public class DBTableEasySwitch
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DBTableEasySwitch"/> class.
		/// </summary>
		public DBTableEasySwitch()
		{
			this.IsDeleted = false;
			this.DeletedOn = DateTime.MinValue;

			this.PortA = new DBTableEasyPort();
			this.PortA.AppliedPort(Enums.PortSelectionList.A);
			this.PortB = new DBTableEasyPort();
			this.PortB.AppliedPort(Enums.PortSelectionList.B);
			this.Group = new DBTableGroup(); 
			this.PortBackup = new DBTableEasyPortBackup();
		    this.FileVersionNumber = 1;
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

		/// <summary>
		/// Gets or sets the firmware used to support fixing complient EZSW VS new
		/// </summary>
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
		/// Gets or sets the port a.
		/// </summary>
		/// <value>The port a.</value>
		public DBTableEasyPort PortA { get; set; }

		/// <summary>
		/// Gets or sets the port b.
		/// </summary>
		/// <value>The port b.</value>
		public DBTableEasyPort PortB { get; set; }

		/// <summary>
		/// Gets or sets the group.
		/// </summary>
		/// <value>The group.</value>
		public DBTableGroup Group { get; set; }

		/// <summary>
		/// Gets or sets the port backup.
		/// </summary>
		/// <value>The port backup.</value>
		public DBTableEasyPortBackup PortBackup { get; set; }

		/// <summary>
		/// bool value of the property
		/// </summary>
		public bool IsEitherPortActive
		{
			get
			{
				bool isActive = false;

				if (this.PortA != null)
				{
					if (this.PortA.Applied != null)
					{
						isActive = this.PortA.Applied.RunTimeTurnOff.IsSwitchActive();
					}
				}

				if (!isActive)
				{
					if (this.PortB != null)
					{
						if (this.PortB.Applied != null)
						{
							isActive = this.PortB.Applied.RunTimeTurnOff.IsSwitchActive();
						}
					}
				}

				return isActive;
			}
		}

		/// <summary>
		/// When it was deleted (ie closed)
		/// </summary>
		public DateTime DeletedOn { get; set; }

		/// <summary>
		/// What the reason for deletion was.
		/// </summary>
		public string DeletedReason { get; set; }


		/// <summary>
		/// If any port/pump need runtime cal?
		/// </summary>
		public bool NeedRuntimeCal
		{
			get
			{
				if (this.PortA != null && this.PortA.NeedsRuntimeCal == true)
				{
					return true;
				}

				if (this.PortB != null && this.PortB.NeedsRuntimeCal == true)
				{
					return true;
				}

				return false;
			}
		}

	}
}
