namespace DRASANEX.Domain.ViewModels.DataPoints
{
	using System;

	using Enums;

	/// <summary>
	/// Class DataPointFuntionType.
	/// </summary>
	[Serializable]
	public class DataPointFuntionType
	{
		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public SwitchFunctionType Value { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [value changed].
		/// </summary>
		/// <value><c>true</c> if [value changed]; otherwise, <c>false</c>.</value>
		public bool ValueChanged { get; private set; }

		/// <summary>
		/// Changes the value.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void ChangeValue(SwitchFunctionType value)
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
			var theValue = SwitchFunctionType.EasySwitchUpdate;
			Enum.TryParse(value, true, out theValue);
			this.Value = theValue;
			this.ValueChanged = true;
		}

	}
}
