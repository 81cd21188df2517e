using System;
using System.Windows.Data;

using FenveZa.Parameters.Values;
using FenveZa.Virgo.UI.Views.GT8.TripLogView.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Converters
{
	/// <summary>
	/// Converts the drive state to its text representation.
	/// </summary>
	[ValueConversion(typeof(PValue), typeof(string))]
	public class DriveStateToTextConverter : IValueConverter
	{
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A direct cast, so a null or non-PValue value throws.
			PValue pValue = (PValue)value;

			string stateText;
			// Codes 0 to 15 match the constants in DriveStateToImageSourceConverter; any other
			// value is Unrecognised.
			switch (pValue.AsInt)
			{
				case 0:
					stateText = SR.DriveState00Inhibit;
					break;
				case 1:
					stateText = SR.DriveState01Ready;
					break;
				case 2:
					stateText = SR.DriveState02Stop;
					break;
				case 3:
					stateText = SR.DriveState03Scan;
					break;
				case 4:
					stateText = SR.DriveState04Run;
					break;
				case 5:
					stateText = SR.DriveState05SupplyLoss;
					break;
				case 6:
					stateText = SR.DriveState06Deceleration;
					break;
				case 7:
					stateText = SR.DriveState07DCInjection;
					break;
				case 8:
					stateText = SR.DriveState08Position;
					break;
				case 9:
					stateText = SR.DriveState09Trip;
					break;
				case 10:
					stateText = SR.DriveState10Active;
					break;
				case 11:
					stateText = SR.DriveState11Off;
					break;
				case 12:
					stateText = SR.DriveState12Hand;
					break;
				case 13:
					stateText = SR.DriveState13Auto;
					break;
				case 14:
					stateText = SR.DriveState14Heat;
					break;
				case 15:
					stateText = SR.DriveState15UnderVoltage;
					break;
				default:
					stateText = SR.DriveStateUnknown;
					break;
			}

			// The Trip state overrides the switch result and returns the tripped text without the
			// state name.
			if (pValue.AsInt == 9)
			{
				return SR.DriveTrippedText;
			}

			// Every state except Trip is wrapped in the healthy text, for example 4 becomes
			// "Healthy (Run)".
			return string.Format(SR.DriveHealthyText, stateText);
		}

		/// <summary>
		/// Converts back.
		/// </summary>
		/// <param name="value">The value produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
