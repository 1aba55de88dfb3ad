using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
	using Domain.ViewModels.Enums;

	/// <summary>
	/// Class DBTableEasyPort.
	/// </summary>
	[Serializable]
	public class DBTableEasyPort : DBTableEasyPortData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DBTableEasyPort"/> class.
		/// </summary>
		public DBTableEasyPort()
		{
			this.Applied = new DBTableEasyPortApplied();
		}

		/// <summary>
		/// Gets or sets the status value.
		/// </summary>
		/// <value>The status value.</value>
		public string StatusValue { get; set; }

		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>The status.</value>
		public string Status { get; set; }  

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }  

		/// <summary>
		/// Gets or sets the zone.
		/// </summary>
		/// <value>The zone.</value>
		public string Zone { get; set; } 

		/// <summary>
		/// Gets or sets the use.
		/// </summary>
		/// <value>The use.</value>
		public string Use { get; set; }

		/// <summary>
		/// Gets or sets the use value.
		/// </summary>
		/// <value>The use value.</value>
		public string UseValue { get; set; }

		/// <summary>
		/// Gets or sets the pump.
		/// </summary>
		/// <value>The pump.</value>
		public string Pump { get; set; }

		/// <summary>
		/// Gets or sets the diverter.
		/// </summary>
		/// <value>The diverter.</value>
		public string Diverter { get; set; }

		/// <summary>
		/// Gets or sets the purge.
		/// </summary>
		/// <value>The purge.</value>
		public string Purge { get; set; }

		/// <summary>
		/// Gets or sets the pump identifier.
		/// </summary>
		/// <value>The pump identifier.</value>
		public string PumpID { get; set; }

		/// <summary>
		/// Gets or sets the diverter identifier.
		/// </summary>
		/// <value>The diverter identifier.</value>
		public string DiverterID { get; set; }

		/// <summary>
		/// Gets or sets the purge identifier.
		/// </summary>
		/// <value>The purge identifier.</value>
		public string PurgeID { get; set; }

		/// <summary>
		/// Copies the port data.
		/// </summary>
		/// <returns>DBTableEasyPort.</returns>
		public DBTableEasyPort CopyPortData()
		{
			var copy = (DBTableEasyPort)this.MemberwiseClone();
			copy.Applied = this.Applied.CopyAppliedData();
			return copy;
		}

		/// <summary>
		/// Gets or sets the applied.
		/// </summary>
		/// <value>The applied.</value>
		public DBTableEasyPortApplied Applied { get; set; }

		public void AppliedPort(PortSelectionList portSelectionList)
		{
			this.Applied.PortId = (int)portSelectionList ;
		}

		public PortUseType PortUse
		{
			get {

				try
				{
					return (PortUseType)Enum.Parse(typeof(PortUseType), Use);
				}
				catch
				{
					return PortUseType.Unused;
				}
			} 
		}

		public bool HasAPump
		{
			get
			{
				return hasId(PumpID);
			}
		}

		public bool HasADiverter
		{
			get
			{
				return hasId(DiverterID);
			}
		}

		public bool HasAPurge
		{
			get
			{
				return hasId(PurgeID);
			}
		}

		public bool NeedsRuntimeCal
		{
			get
			{
				if (this.HasAPump == true)
				{
					return true;
				}

				if (this.HasAPurge == true)
				{
					return true;
				}

				if (this.HasADiverter == true)
				{
					return true;
				}

				return false;
			}
		}

		private bool hasId(string id)
		{
			if (string.IsNullOrWhiteSpace(id))
			{
				return false;
			}

			if (id.Equals("-1"))
			{
				return false;
			}

			return true;
		}
	}
}
