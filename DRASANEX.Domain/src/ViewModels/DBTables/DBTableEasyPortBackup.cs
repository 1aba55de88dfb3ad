/*
 * Stores a backup of a switch's two ports, plus a group record for each port, for use during a
 * group process. SetPortGroup fills one port's group record with the device ID and description and
 * saves a copy of that port. IsGroupPortActive then reads that record to report whether the port
 * is active, with a message naming who started it.
 */
using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
	using Domain.ViewModels.Enums;

	/// <summary>
	/// PortBackup to be saved in the DB during Group Process
	/// </summary>
	[Serializable]
	public class DBTableEasyPortBackup
    {

		/// <summary>
		/// Initializes
		/// </summary>
		public DBTableEasyPortBackup()
		{
			// AppliedPort sets each fresh port's Applied.PortId to A or B, so the two backups can
			// be told apart before anything is saved.
			this.PortA = new DBTableEasyPort();
			this.PortA.AppliedPort(PortSelectionList.A);

			this.PortB = new DBTableEasyPort();
			this.PortB.AppliedPort(PortSelectionList.B);
			this.PortAGroup = new DBTableGroupPort();
			this.PortBGroup = new DBTableGroupPort();
	}


		public DBTableEasyPort PortA { get; set; }

		public DBTableEasyPort PortB { get; set; }

		public DBTableGroupPort PortAGroup { get; set; }

		public DBTableGroupPort PortBGroup { get; set; }

		public void SetPortGroup(DBTableEasyPort portToBackup, PortSelectionList port, string neuronId, string portDescription)
		{
			if (port == PortSelectionList.A)
			{
				this.PortAGroup.Actions = 1;
				this.PortAGroup.NeuronId = neuronId;
				this.PortAGroup.PortDescription = portDescription;

				// CopyPortData also clones Applied, so later changes to the live port's applied
				// values don't reach this backup.
				this.PortA = portToBackup.CopyPortData();
			}
			else if (port == PortSelectionList.B)
			{
				this.PortBGroup.Actions = 1;
				this.PortBGroup.NeuronId = neuronId;
				this.PortBGroup.PortDescription = portDescription;

				this.PortB = portToBackup.CopyPortData();
			}
		}
		/// <summary>
		/// For any PortSelectionList value other than A or B, this returns false with an empty
		/// message.
		/// </summary>
		public bool IsGroupPortActive(PortSelectionList port, out string errorMessage)
		{
			bool isActive = false;
			errorMessage = string.Empty;

			if (port == PortSelectionList.A)
			{
				if (this.PortAGroup.IsActive)
				{
					isActive = true;
					errorMessage =
						string.Format(
							"Port A has already been initiated by: {0} - {1}.",
							this.PortAGroup.NeuronId,
							this.PortAGroup.PortDescription);

				}
			}

			if (port == PortSelectionList.B)
			{
				if (this.PortBGroup.IsActive)
				{
					isActive = true;
					errorMessage =
						string.Format(
							"Port B has already been initiated by: {0} - {1}.",
							this.PortBGroup.NeuronId,
							this.PortBGroup.PortDescription);
				}
			}

			return isActive;
		}

    }
}
