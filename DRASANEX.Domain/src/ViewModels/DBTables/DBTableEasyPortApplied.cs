using System;

namespace DRASANEX.Domain.ViewModels.DBTables
{
	using CrossCutter.Helper;
	using Domain.ViewModels.Enums;

	/// <summary>
	/// Class DBTableEasyPortApplied.
	/// </summary>
	[Serializable]
	public class DBTableEasyPortApplied : DBTableEasyPortData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DBTableEasyPortApplied"/> class.
		/// </summary>
		public DBTableEasyPortApplied()
		{
		}

		/// <summary>
		/// Gets or sets the applied on.
		/// </summary>
		/// <value>The applied on.</value>
		public DateTime AppliedOn { get; set; }

		/// <summary>
		/// Gets or sets the neuron identifier.
		/// </summary>
		/// <value>The neuron identifier.</value>
		public string NeuronId { get; set; }

		/// <summary>
		/// Gets or sets the port identifier.
		/// </summary>
		/// <value>The port identifier.</value>
		public int PortId { get; set; }

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the status.
		/// </summary>
		/// <value>The status.</value>
		public string Status { get; set; }

		/// <summary>
		/// Gets or sets the PortRunTime duration.
		/// </summary>
		/// <value> </value>
		public string RunTimeDuration { get; set; }

		/// <summary>
		/// Gets or sets the on time.
		/// </summary>
		/// <value>The on time.</value>
		public string RunTimeTurnOn { get; set; }

		/// <summary>
		/// Gets or sets the off time.
		/// </summary>
		/// <value>The off time.</value>
		public string RunTimeTurnOff { get; set; }

		public string RunTimeTurnOn_Display
		{
			get
			{
				return this.RunTimeTurnOn.GetRuntimeDisplay();
			}
		}

		public string RunTimeTurnOff_Display
		{
			get
			{
				return this.RunTimeTurnOff.GetRuntimeDisplay();
			}
		}
		/// <summary>
		/// Gets or sets the current.
		/// </summary>
		/// <value>The current.</value>
		public string Current { get; set; }

		/// <summary>
		/// Gets or sets the remaining.
		/// </summary>
		/// <value>The remaining.</value>
		public string Remaining { get; set; }

		/// <summary>
		/// Gets or sets the alarm_ status.
		/// </summary>
		/// <value>The alarm_ status.</value>
		public string Alarm_Status { get; set; }

		/// <summary>
		/// Gets or sets the alarm_ code.
		/// </summary>
		/// <value>The alarm_ code.</value>
		public string Alarm_Code { get; set; }

		/// <summary>
		/// Copies the applied data.
		/// </summary>
		/// <returns>DBTableEasyPortApplied.</returns>
		public DBTableEasyPortApplied CopyAppliedData()
		{
			return (DBTableEasyPortApplied)this.MemberwiseClone();
		}

		/// <summary>
		/// Sets the runtime data.
		/// </summary>
		/// <param name="port">The port.</param>
		public void SetRuntimeData(DBTableEasyPortData port)
		{
			this.AppliedOn = DateTime.Now;
			this.Voltage = port.Voltage;
			this.Dimming = port.Dimming;
			this.Duration = port.Duration;
			this.Cycle_ON = port.Cycle_ON;
			this.Cycle_OFF = port.Cycle_OFF;
			this.Cycle = port.Cycle;
			this.MaxDuration_Override = port.MaxDuration_Override;
			this.MaxDuration = port.MaxDuration;
			this.Dimming_Type = port.Dimming_Type;
			this.Duration_Type = port.Duration_Type;
			this.Duration_TurnOffAt = port.Duration_TurnOffAt;
			this.SunEvent_Duration = port.SunEvent_Duration;
			this.SunEvent_DurationType = port.SunEvent_DurationType;
			this.SunEvent_Type = port.SunEvent_Type;
		}

		/// <summary>
		/// Gets or sets the runtime group unique identifier.
		/// </summary>
		/// <value> The RunTime Group UniqueRunTimeID.</value>
		public string RunTimeGroupGuid { get; set; }

		/// <summary>
		/// Process that initiated this runtime as Name and GUID.
		/// </summary>
		public string ProcessExecutedBy { get; set; }
		public string ProcessExecuted { get; set; }


	}
}
