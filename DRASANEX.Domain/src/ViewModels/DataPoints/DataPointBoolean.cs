namespace DRASANEX.Domain.ViewModels.DataPoints
{
	using System;

	/// <summary>
	/// Class DataPointBoolean.
	/// </summary>
	[Serializable]
	public class DataPointBoolean
	{
		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public bool Value { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [value changed].
		/// </summary>
		/// <value><c>true</c> if [value changed]; otherwise, <c>false</c>.</value>
		public bool ValueChanged { get; private set; }

		/// <summary>
		/// Changes the value.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void ChangeValue(bool value)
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
		/// Changes the value as a string.
		/// </summary>
		/// <param name="value">The value as a string.</param>
		public void ChangeValue(string value)
		{
			bool theValue = false;
			bool.TryParse(value, out theValue);
			this.Value = theValue;
			this.ValueChanged = true;
		}
	}
}
