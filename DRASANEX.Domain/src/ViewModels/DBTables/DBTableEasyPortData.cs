namespace DRASANEX.Domain.ViewModels.DBTables
{
	using System;

	/// <summary>
	/// DBTableEasyPortData
	/// </summary>
	[Serializable]
	public class DBTableEasyPortData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DBTableEasyPortData"/> class.
		/// </summary>
		public DBTableEasyPortData()
		{

		}

		/// <summary>
		/// Gets or sets the voltage.
		/// </summary>
		/// <value>The voltage.</value>
		public string Voltage { get; set; }

		/// <summary>
		/// Gets or sets the brightness.
		/// </summary>
		/// <value>The brightness.</value>
		public string Dimming { get; set; }

		/// <summary>
		/// Gets or sets the duration.
		/// </summary>
		/// <value>The duration.</value>
		public string Duration { get; set; }

		/// <summary>
		/// Gets or sets the length of the cycle on.
		/// </summary>
		/// <value>The length of the cycle on.</value>
		public string Cycle_ON { get; set; }

		/// <summary>
		/// Gets or sets the length of the cycle off.
		/// </summary>
		/// <value>The length of the cycle off.</value>
		public string Cycle_OFF { get; set; }

		/// <summary>
		/// Gets or sets the cycle.
		/// </summary>
		/// <value>The cycle.</value>
		public string Cycle { get; set; }

		/// <summary>
		/// Gets or sets the maximum duration override.
		/// </summary>
		/// <value>The maximum duration override.</value>
		public string MaxDuration_Override { get; set; }

		/// <summary>
		/// Gets or sets the maximum duration.
		/// </summary>
		/// <value>The maximum duration.</value>
		public string MaxDuration { get; set; }

		/// <summary>
		/// Gets or sets the type of the dimming.
		/// </summary>
		/// <value>The type of the dimming.</value>
		public string Dimming_Type { get; set; }

		/// <summary>
		/// Gets or sets the duration_ type.
		/// </summary>
		/// <value>The duration_ type.</value>
		public string Duration_Type { get; set; }

		/// <summary>
		/// Gets or sets the Turn Off At value.
		/// </summary>
		/// <value> The turn off at value.</value>
		public string Duration_TurnOffAt { get; set; }

		/// <summary>
		/// Gets or sets the event duration.
		/// </summary>
		/// <value>The event duration.</value>
		public string SunEvent_Duration { get; set; }

		/// <summary>
		/// Gets or sets the event duration_ type.
		/// </summary>
		/// <value>The event duration_ type.</value>
		public string SunEvent_DurationType { get; set; }

		/// <summary>
		/// Gets or sets the type of the event.
		/// </summary>
		/// <value>The type of the event.</value>
		public string SunEvent_Type { get; set; }

		/// <summary>
		/// Gets or sets the last on status.
		/// </summary>
		/// <value>
		/// The last on status.
		/// </value>
		public string LastOnStatus { get; set; }

		/// <summary>
		/// Gets or sets the last run on time.
		/// </summary>
		/// <value>
		/// The last run on time.
		/// </value>
		public string LastRunOnTime { get; set; }
	}
}
