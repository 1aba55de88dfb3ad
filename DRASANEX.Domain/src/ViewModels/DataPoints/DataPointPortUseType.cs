namespace DRASANEX.Domain.ViewModels.DataPoints
{
	using System;

	using Enums;

	/// <summary>
	/// Class DataPointPortUseType.
	/// </summary>
	[Serializable]
	public class DataPointPortUseType
	{
		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public PortUseType Value { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [value changed].
		/// </summary>
		/// <value><c>true</c> if [value changed]; otherwise, <c>false</c>.</value>
		public bool ValueChanged { get; private set; }

		/// <summary>
		/// Changes the value.
		/// </summary>
		/// <param name="value">if set to <c>true</c> [value].</param>
		public void ChangeValue(PortUseType value)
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
			var theValue = PortUseType.Lighting;
			if (!Enum.TryParse(value, true, out theValue))
			{
				theValue = PortUseType.Lighting;
			}
			this.Value = theValue;
			this.ValueChanged = true;
		}

	}
}
