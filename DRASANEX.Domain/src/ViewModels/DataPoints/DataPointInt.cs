namespace DRASANEX.Domain.ViewModels.DataPoints
{
	using System;

	/// <summary>
	/// Class DataPointInt.
	/// </summary>
	[Serializable]
	public class DataPointInt
	{
		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public int Value { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [value changed].
		/// </summary>
		/// <value><c>true</c> if [value changed]; otherwise, <c>false</c>.</value>
		public bool ValueChanged { get; private set; }

		/// <summary>
		/// Changes the value.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeValue(int value)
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
		/// Changes the value.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeValue(string value)
		{
			int theValue = 0;
			int.TryParse(value, out theValue);
			this.Value = theValue;
			this.ValueChanged = true;
		}

	}
}
