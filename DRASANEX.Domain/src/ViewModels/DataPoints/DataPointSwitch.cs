namespace DRASANEX.Domain.ViewModels.DataPoints
{
	using System;
	using CrossCutter.Helper;

	/// <summary>
	/// Class DataPointLevelState.
	/// </summary>
	[Serializable]
	public class DataPointSwitch
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointSwitch"/> class.
		/// </summary>
		public DataPointSwitch()
		{
			this.ValueMax = 1000.0M;
			this.ValueMin = 0.0M;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataPointSwitch"/> class.
		/// </summary>
		/// <param name="value">The level.</param>
		/// <param name="state">The state.</param>
		public DataPointSwitch(decimal value, int state)
			: this()
		{
			this.Value = value;
			this.State = state;
		}

		/// <summary>
		/// Gets the level.
		/// </summary>
		/// <value>The level.</value>
		public decimal Value { get; private set; }

		/// <summary>
		/// Gets the state.
		/// </summary>
		/// <value>The state.</value>
		public int State { get; private set; }

		/// <summary>
		/// Gets the level maximum.
		/// </summary>
		/// <value>The level maximum.</value>
		public decimal ValueMax { get; private set; }

		/// <summary>
		/// Gets the level minimum.
		/// </summary>
		/// <value>The level minimum.</value>
		public decimal ValueMin { get; private set; }

		/// <summary>
		/// Gets or sets the name of the preset.
		/// </summary>
		/// <value>The name of the preset.</value>
		public string PresetName { get; set; }

		/// <summary>
		/// Gets a value indicating whether [value changed].
		/// </summary>
		/// <value><c>true</c> if [value changed]; otherwise, <c>false</c>.</value>
		public bool ValueChanged { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [state changed].
		/// </summary>
		/// <value><c>true</c> if [state changed]; otherwise, <c>false</c>.</value>
		public bool StateChanged { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [preset name changed].
		/// </summary>
		/// <value><c>true</c> if [preset name changed]; otherwise, <c>false</c>.</value>
		public bool PresetNameChanged { get; private set; }

		/// <summary>
		/// Changes the value.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeValue(decimal value)
		{
			if (value > this.ValueMax)
			{ 
				value = this.ValueMax;
			}

			if (value < this.ValueMin)
			{ 
				value = this.ValueMin;
			}

			this.Value = value;
			this.ValueChanged = true;
		}

		/// <summary>
		/// Changes the state.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangeState(int value)
		{
			if (value > 1)
			{ 
				value = 1;
			}

			if (value < 0)
			{ 
				value = 0;
			}

			this.State = value;
			this.StateChanged = true;
		}

		/// <summary>
		/// Changes the name of the preset.
		/// </summary>
		/// <param name="value">The value.</param>
		public void ChangePresetName(string value)
		{
			this.PresetName = value;
			this.PresetNameChanged = true;
		}

		/// <summary>
		/// Resets the changed to false.
		/// </summary>
		public void ResetChangedToFalse()
		{
			this.ValueChanged = false;
			this.StateChanged = false;
			this.PresetNameChanged = false;
		}

		/// <summary>
		/// Gets the i lon value.
		/// </summary>
		/// <returns>System.String.</returns>
		public string GetILonValue()
		{
			return string.Format("{0} {1}", this.Value.ToString("#0.0"), this.State.ToString());
		}

		/// <summary>
		/// Gets a value indicating whether [value state changed].
		/// </summary>
		/// <value><c>true</c> if [value state changed]; otherwise, <c>false</c>.</value>
		public bool ValueStateChanged
		{
			get
			{
				return this.ValueChanged || this.StateChanged;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is on.
		/// </summary>
		/// <value><c>true</c> if this instance is on; otherwise, <c>false</c>.</value>
		public bool IsOn
		{
			get
			{
				return this.Value > 0.0M && this.State > 0;
			}
		}

		/// <summary>
		/// Gets the value as int.
		/// </summary>
		/// <value>The value as int.</value>
		public int ValueAsInt
		{
			get
			{
				return Convert.ToInt32(this.Value);
			}
		}

		/// <summary>
		/// Gets the value as int string.
		/// </summary>
		/// <value>
		/// The value as int string.
		/// </value>
		public string ValueAsIntString
		{
			get
			{
				return this.ValueAsInt.ToString();
			}
		}

		/// <summary>
		/// Changes the state value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="state">The state.</param>
		public void ChangeStateValue(decimal value, int state)
		{
			this.ChangeValue(value);
			this.ChangeState(state);
		}

		/// <summary>
		/// Changes the level state.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="state">The state.</param>
		public void ChangeStateValue(string value, string state)
		{
			var val = 0.0M;
			decimal.TryParse(value, out val);
			this.ChangeValue(val);

			var s = 0;
			int.TryParse(state, out s);
			this.ChangeState(s);
		}

		public void ChangeStateValue(string iLonStringValue)
		{
			this.ChangeValue(0.0M);
			this.ChangeState(0);
			var parts = iLonStringValue.Split(' ');
			if (parts.Length > 0)
			{
				this.ChangeValue(parts[0].ConvertToDecimal());
				if (parts.Length > 1)
				{
					this.ChangeState(parts[1].ConvertToInt());
				}
			}
		}
	}
}
