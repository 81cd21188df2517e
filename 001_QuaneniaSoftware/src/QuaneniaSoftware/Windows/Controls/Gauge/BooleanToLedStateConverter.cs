using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Converts between bool? <see cref="Type"/> and <see cref="LedState"/> <see cref="Type"/>.
	/// </summary>
	public class BooleanToLedStateConverter : IValueConverter
	{
		
		private LedState falseState;
		private LedState trueState;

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
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			bool? val;
			if (!(value is bool))
				val = value as bool?;
			else
				val = (bool)value;
			if (val != null) {
				bool converted = val.Value;
				return (converted ? this.TrueState : this.FalseState);
			}
			return this.FalseState;
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			bool RETURN;
			if (value is LedState)
				RETURN = (this.TrueState == (LedState)value);
			else RETURN = false;
			return RETURN;
		}

		/// <summary>
		/// Gets or sets the <see cref="LedState"/> for the <c>False</c> value.
		/// </summary>
		public LedState FalseState {
			get { return this.falseState; }
			set { this.falseState = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="LedState"/> for the <c>True</c> value.
		/// </summary>
		public LedState TrueState {
			get { return this.trueState; }
			set { this.trueState = value; }
		}
	}
}
