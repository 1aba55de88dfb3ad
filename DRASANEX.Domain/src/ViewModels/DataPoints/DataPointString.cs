namespace DRASANEX.Domain.ViewModels.DataPoints
{
	using System;

	/// <summary>
	/// Class DataPointString.
	/// </summary>
	[Serializable]
	public class DataPointString
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointString"/> class.
		/// </summary>
		public DataPointString()
		{
			this.ChangeValue("-");
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [value changed].
		/// </summary>
		/// <value><c>true</c> if [value changed]; otherwise, <c>false</c>.</value>
		public bool ValueChanged { get; private set; }

		/// <summary>
		/// Changes the value.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void ChangeValue(string value)
		{
			this.Value = value;
			this.ValueChanged = true;
		}

		/// <summary>
		/// Resets the changed to false.
		/// </summary>
		public void ResetChangedToFalse()
		{
			this.ValueChanged = false;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is transient.
		/// </summary>
		/// <value><c>true</c> if this instance is transient; otherwise, <c>false</c>.</value>
		public bool IsTransient
		{
			get
			{
				return string.IsNullOrWhiteSpace(this.Value);
			}
		}
	}
}
