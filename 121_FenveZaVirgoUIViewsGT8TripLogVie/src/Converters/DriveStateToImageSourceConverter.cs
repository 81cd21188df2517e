using System;
using System.Windows.Data;

using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.UI.Views.GT8.TripLogView.Converters
{
	/// <summary>
	/// Converts the drive state to an image source.
	/// </summary>
	[ValueConversion(typeof(PValue), typeof(string))]
	public class DriveStateToImageSourceConverter : IValueConverter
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
			// A direct cast, so a null or non-PValue binding value throws here instead of falling
			// through to the default image.
			PValue pValue = (PValue)value;

			string imageResource;
			// Codes 0 to 15 map to their own image; any other value shows the unknown image.
			switch (pValue.AsInt)
			{
				case DriveStates.Inhibit:
					imageResource = "drive-state-inhibit.png";
					break;
				case DriveStates.Ready:
					// Ready uses the healthy image and not a drive-state image.
					imageResource = "DriveHealthy.png";
					break;
				case DriveStates.Stop:
					imageResource = "drive-state-stop.png";
					break;
				case DriveStates.Scan:
					imageResource = "drive-state-scan.png";
					break;
				case DriveStates.Run:
					imageResource = "drive-state-run.png";
					break;
				case DriveStates.SupplyLoss:
					imageResource = "drive-state-supply-loss.png";
					break;
				case DriveStates.Deceleration:
					imageResource = "drive-state-deceleration.png";
					break;
				case DriveStates.DcInjection:
					imageResource = "drive-state-injection-braking.png";
					break;
				case DriveStates.Position:
					imageResource = "drive-state-precision.png";
					break;
				case DriveStates.Trip:
					imageResource = "drive-state-trip.png";
					break;
				case DriveStates.Active:
					imageResource = "drive-state-active.png";
					break;
				case DriveStates.Off:
					imageResource = "drive-state-off.png";
					break;
				case DriveStates.Hand:
					imageResource = "drive-state-hand.png";
					break;
				case DriveStates.Auto:
					imageResource = "drive-state-auto.png";
					break;
				case DriveStates.Heat:
					imageResource = "drive-state-heat.png";
					break;
				case DriveStates.UnderVoltage:
					imageResource = "drive-state-under-voltage.png";
					break;
				default:
					imageResource = "drive-state-unknown.png";
					break;
			}

			// Returns a pack URI string for this assembly's LocalResources folder, so the image
			// files must be built as resources there.
			return string.Format("/FenveZa.Virgo.UI.Views.GT8.TripLogView;component/LocalResources/{0}", imageResource);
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

		/// <summary>
		/// The drive states.
		/// </summary>
		private static class DriveStates
		{
			/// <summary>
			/// Inhibit
			/// </summary>
			public const int Inhibit = 0;

			/// <summary>
			/// Ready
			/// </summary>
			public const int Ready = 1;

			/// <summary>
			/// Stop
			/// </summary>
			public const int Stop = 2;

			/// <summary>
			/// Scan
			/// </summary>
			public const int Scan = 3;

			/// <summary>
			/// Run
			/// </summary>
			public const int Run = 4;

			/// <summary>
			/// Supply loss
			/// </summary>
			public const int SupplyLoss = 5;

			/// <summary>
			/// Deceleration
			/// </summary>
			public const int Deceleration = 6;

			/// <summary>
			/// DC injection
			/// </summary>
			public const int DcInjection = 7;

			/// <summary>
			/// Position
			/// </summary>
			public const int Position = 8;

			/// <summary>
			/// Trip
			/// </summary>
			public const int Trip = 9;

			/// <summary>
			/// Active
			/// </summary>
			public const int Active = 10;

			/// <summary>
			/// Off
			/// </summary>
			public const int Off = 11;

			/// <summary>
			/// Hand
			/// </summary>
			public const int Hand = 12;

			/// <summary>
			/// Auto
			/// </summary>
			public const int Auto = 13;

			/// <summary>
			/// Heat
			/// </summary>
			public const int Heat = 14;

			/// <summary>
			/// Under Voltage
			/// </summary>
			public const int UnderVoltage = 15;
		}
	}
}
