// Stand-in for the vendor's shared WPF library (QuaneniaSoftware.Shared.Wpf), which cannot be had:
// only the members that the Gauge and PropertyGrid parts call.
using System;
using System.Globalization;
using System.Windows.Data;

namespace QuaneniaSoftware.Windows.Data {

	/// <summary>A multi-value converter that returns true when any of the values is true.</summary>
	public class BooleanOrConverter : IMultiValueConverter {

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			if (values != null) {
				foreach (object value in values) {
					if ((value is bool) && (bool)value)
						return true;
				}
			}
			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
