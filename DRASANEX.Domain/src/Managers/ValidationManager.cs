/*
 * Validates a parsed command-line parameter object by choosing checks from its runtime type and
 * collecting failures in RulesBroken instead of throwing. EasySwitch and SetEC parameters have
 * time-format and GPS checks, run only for fields whose Changed flag is set. General parameters
 * only need an action to be present, and List parameters pass as they are. The constructor stores
 * the parameter, and Validate is then called to fill the list.
 */
using DRASANEX.CrossCutter.Rules;
using DRASANEX.CrossCutter.Validation;
using DRASANEX.Domain.Parameters;
using DRASANEX.Domain.ViewModels.Enums;
using System;


namespace DRASANEX.Domain.Managers
{
	public class ValidationManager
	{
		/// <summary>
		/// The list starts empty, and each failing sub-validator merges its own list into this one.
		/// </summary>
		public ListOfBrokenRules RulesBroken { get; private set; }
		public BaseParameter Parameter { get; private set; }

		public ValidationManager(BaseParameter validateThis)
		{
			RulesBroken = new ListOfBrokenRules();
			Parameter = validateThis;
		}

		public void Validate()
		{
			// The type tests run in order, and the first match returns, so a type that matches
			// more than one test only gets the first set of checks.
			if (Parameter is EasySwitch)
			{
				setParameterValidation((EasySwitch)Parameter);
				return;
			}

			if (Parameter is General)
			{
				if (!((General)Parameter).ActionChanged)
				{
					// The hint lists every ActionSelectionList name, joined with commas, for
					// example "List, Set".
					var value = $"include this in your commandline, /Action=List - or one of these options: {String.Join(", ", Enum.GetNames(typeof(ActionSelectionList)))}";
					RulesBroken.Add($"The 'action' to be undertaken is missing.", "Commandline must contain parameter entry: /Action", value);
				}
				return;
			}


			// List parameters need no checks, so they return with no broken rules.
			if (Parameter is List)
			{
				return;
			}

			if (Parameter is SetEC)
			{
				setParameterValidation((SetEC)Parameter);
				return;
			}



			// Any other parameter type throws rather than passing silently.
			throw new NotImplementedException("Validation could not be processed due to unknown paramter passed");
		}

		private void setParameterValidation(SetEC validateSetParameter)
		{
			// Only fields the user set are checked, so unset fields keep their values and add no
			// errors.
			if (validateSetParameter.GPSChanged)
			{
                var validate = new ValidationLatitueLongitude(validateSetParameter.GPS);
                validate.Validate();
                if (validate.RulesBroken.HasBrokenRules)
				{
					RulesBroken.Add(validate.RulesBroken);
				}
			}

			if (validateSetParameter.TimeDisplayChanged)
			{
				checkTimeFormat(validateSetParameter.TimeDisplay, nameof(validateSetParameter.TimeDisplay));
			}

			if (validateSetParameter.Port_Max_IrrigationChanged)
			{
				checkTimeFormat(validateSetParameter.Port_Max_Irrigation, nameof(validateSetParameter.Port_Max_Irrigation));
			}

			if (validateSetParameter.Port_Max_LightsChanged)
			{
				checkTimeFormat(validateSetParameter.Port_Max_Lights, nameof(validateSetParameter.Port_Max_Lights));
			}

		}

		/// <summary>
		/// The two type tests are independent, so an object matching both would get both sets of
		/// checks.
		/// </summary>
		private void setParameterValidation(EasySwitch validateThis)
		{
			if (validateThis is EasySwitchUpdate)
			{
                validateEasySwitchUpdate((EasySwitchUpdate)validateThis);
			}
			if (validateThis is EasySwitchControl)
			{
                validateEasySwitchControl((EasySwitchControl)validateThis);
			}
		}

		private void validateEasySwitchUpdate(EasySwitchUpdate validateThis)
		{
		}

		private void validateEasySwitchControl(EasySwitchControl validateThis)
		{
			if (validateThis.CycleOnChanged)
			{
				checkTimeFormat(validateThis.CycleOn, nameof(validateThis.CycleOn));
			}

			if (validateThis.CycleOffChanged)
			{
				checkTimeFormat(validateThis.CycleOff, nameof(validateThis.CycleOff));
			}
		}
		
		private void checkIpAddress(string validateThis)
		{
            var check = new IpAddressValidation(validateThis);
            check.Validate();
            if (check.RulesBroken.HasBrokenRules)
			{
				RulesBroken.Add(check.RulesBroken);
			}
		}

		private void checkInteger(string value)
		{
            var check = new IntegerValidation(value);
            check.Validate();
            if (check.RulesBroken.HasBrokenRules)
			{
				RulesBroken.Add(check.RulesBroken);
			}
		}

		/// <summary>
		/// fieldName is passed through so that a failure names the parameter it belongs to.
		/// </summary>
		private void checkTimeFormat(string value, string fieldName)
		{
            var check = new ValidationTimeSpan(value, fieldName);
            check.Validate();
            if (check.RulesBroken.HasBrokenRules)
			{
				RulesBroken.Add(check.RulesBroken);
			}			
		}
		
	}
}
