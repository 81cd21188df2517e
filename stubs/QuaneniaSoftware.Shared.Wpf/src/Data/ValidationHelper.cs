// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System;
using System.Windows;

namespace QuaneniaSoftware.Windows.Data {

	/// <summary>Validate-value callbacks for dependency properties.</summary>
	public static class ValidationHelper {

		public static bool ValidateDoubleIsPositive(object value) {
			return (value is double) && ((double)value >= 0d);
		}

		public static bool ValidateDoubleIsBetweenInclusive(object value, double minimum, double maximum) {
			return (value is double) && ((double)value >= minimum) && ((double)value <= maximum);
		}

		public static bool ValidateInt32IsBetweenInclusive(object value, int minimum, int maximum) {
			return (value is int) && ((int)value >= minimum) && ((int)value <= maximum);
		}

		/// <summary>True for a <see cref="Duration"/> that is a time span of zero or more.</summary>
		public static bool ValidateDurationIsPositiveTimeSpan(object value) {
			return (value is Duration) && ((Duration)value).HasTimeSpan && (((Duration)value).TimeSpan >= TimeSpan.Zero);
		}
	}
}
