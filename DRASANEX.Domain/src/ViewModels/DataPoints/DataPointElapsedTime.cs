namespace DRASANEX.Domain.ViewModels.DataPoints
{
	using System;
	using System.Text.RegularExpressions;

	using CrossCutter.Helper;
	
	/// <summary>
	/// Class DataPointElapsedTime.
	/// </summary>
	[Serializable]
	public class DataPointElapsedTime
	{
		/// <summary>
		/// The zero
		/// </summary>
		public static string Zero = "00 00:00:00";

		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointElapsedTime"/> class.
		/// </summary>
		public DataPointElapsedTime(TimeSpan timeSpan)
		{
			this.Days = timeSpan.Days;
			this.Hours = timeSpan.Hours;
			this.Minuets = timeSpan.Minutes;
			this.Seconds = timeSpan.Seconds;
			this.MilliSeconds = timeSpan.Milliseconds;
			this.TheTimeSpan = timeSpan;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointElapsedTime"/> class.
		/// </summary>
		/// <param name="formatedTimespan">The formated timespan.</param>
		public DataPointElapsedTime(string formatedTimespan)
		{
			if (string.IsNullOrWhiteSpace(formatedTimespan))
			{
				formatedTimespan = Zero;
			}

			var numberWithSpaces = new Regex(@"^\d{1,2} [\d:]+$");

			if (numberWithSpaces.Match(formatedTimespan).Success)
			{
				// format is: 00 00:00:00 (missing or empty parts are zero)
				var parts = formatedTimespan.Replace(" ", ":").Split(':');

				this.ChangeDays(parts[0].ConvertToInt());
				this.ChangeHours(parts[1].ConvertToInt());
				this.ChangeMinuets(parts.Length > 2 ? parts[2].ConvertToInt() : 0);
				this.ChangeSeconds(parts.Length > 3 ? parts[3].ConvertToInt() : 0);
			}
			else
			{
				// format is: 00:00:00:00
				var timeSpan = formatedTimespan.ConvertToTimeSpan();
				this.Reset(timeSpan);
			}
		}

		#region Properties

		/// <summary>
		/// Gets the days.
		/// </summary>
		/// <value>The days.</value>
		public int Days { get; private set; }

		/// <summary>
		/// Gets the hours.
		/// </summary>
		/// <value>The hours.</value>
		public int Hours { get; private set; }

		/// <summary>
		/// Gets the minuets.
		/// </summary>
		/// <value>The minuets.</value>
		public int Minuets { get; private set; }

		/// <summary>
		/// Gets the seconds.
		/// </summary>
		/// <value>The seconds.</value>
		public int Seconds { get; private set; }

		/// <summary>
		/// Gets the milliseconds.
		/// </summary>
		/// <value>The milliseconds.</value>
		public int MilliSeconds { get; private set; }

		/// <summary>
		/// Gets the time span.
		/// </summary>
		/// <value>The time span.</value>
		public TimeSpan TheTimeSpan { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [value changed].
		/// </summary>
		/// <value><c>true</c> if [value changed]; otherwise, <c>false</c>.</value>
		public bool ElapsedTimeChanged { get; private set; }

		#endregion // Properties

		#region IDataPoint Implementation

		/// <summary>
		/// Resets the changed to false.
		/// </summary>
		public void ResetChangedToFalse()
		{
			this.ElapsedTimeChanged = false;
		}

		#endregion // IDataPoint Implementation

		#region Change Value

		/// <summary>
		/// Changes the days.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeDays(int value)
		{
			var ts = new TimeSpan(value,this.Hours, this.Minuets, this.Seconds, this.MilliSeconds);
			this.Days = ts.Days;
			this.Hours = ts.Hours;
			this.Minuets = ts.Minutes;
			this.Seconds = ts.Seconds;
			this.MilliSeconds = ts.Milliseconds;
			this.TheTimeSpan = ts;
			this.ElapsedTimeChanged = true;
		}

		/// <summary>
		/// Changes the hours.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeHours(int value)
		{
			var ts = new TimeSpan(this.Days, value, this.Minuets, this.Seconds, this.MilliSeconds);
			this.Days = ts.Days;
			this.Hours = ts.Hours;
			this.Minuets = ts.Minutes;
			this.Seconds = ts.Seconds;
			this.MilliSeconds = ts.Milliseconds;
			this.TheTimeSpan = ts;
			this.ElapsedTimeChanged = true;
		}

		/// <summary>
		/// Changes the minuets.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeMinuets(int value)
		{
			var ts = new TimeSpan(this.Days, this.Hours, value, this.Seconds, this.MilliSeconds);
			this.Days = ts.Days;
			this.Hours = ts.Hours;
			this.Minuets = ts.Minutes;
			this.Seconds = ts.Seconds;
			this.MilliSeconds = ts.Milliseconds;
			this.TheTimeSpan = ts;
			this.ElapsedTimeChanged = true;
		}

		/// <summary>
		/// Changes the seconds.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeSeconds(int value)
		{
			var ts = new TimeSpan(this.Days, this.Hours,
				this.Minuets, value, this.MilliSeconds);
			this.Days = ts.Days;
			this.Hours = ts.Hours;
			this.Minuets = ts.Minutes;
			this.Seconds = ts.Seconds;
			this.MilliSeconds = ts.Milliseconds;
			this.TheTimeSpan = ts;
			this.ElapsedTimeChanged = true;
		}

		/// <summary>
		/// Changes the milliseconds.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeMilliSeconds(int value)
		{
			var ts = new TimeSpan(this.Days, this.Hours,
				this.Minuets, this.Seconds, value);
			this.Days = ts.Days;
			this.Hours = ts.Hours;
			this.Minuets = ts.Minutes;
			this.Seconds = ts.Seconds;
			this.MilliSeconds = ts.Milliseconds;
			this.TheTimeSpan = ts;
			this.ElapsedTimeChanged = true;
		}

		#endregion // Change Value

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			return string.Format("{0} {1:00}:{2:00}:{3:00}", this.Days, 
				this.Hours, this.Minuets, this.Seconds);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is on.
		/// </summary>
		/// <value><c>true</c> if this instance is on; otherwise, <c>false</c>.</value>
		public bool IsOn
		{
			get
			{
				return this.TheTimeSpan.Ticks > 0;
			}
		}

		/// <summary>
		/// Resets the specified time span.
		/// </summary>
		/// <param name="timeSpan">The time span.</param>
		public void Reset(TimeSpan timeSpan)
		{
			this.Days = timeSpan.Days;
			this.Hours = timeSpan.Hours;
			this.Minuets = timeSpan.Minutes;
			this.Seconds = timeSpan.Seconds;
			this.MilliSeconds = timeSpan.Milliseconds;
			this.TheTimeSpan = timeSpan;
		}

		/// <summary>
		/// Totals the secs.
		/// </summary>
		/// <returns>System.Int32.</returns>
		public int TotalSecs()
		{
			return (int)this.TheTimeSpan.TotalSeconds;
		}
	}
}
