// Stand-in for the vendor's editors library (QuaneniaSoftware.Editors.Wpf), which cannot be had:
// the decimal-number edit box, shown here as a plain text box.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Editors
{
	/// <summary>An edit box for a decimal number, empty when it has no value.</summary>
	public class DoubleEditBox : TextBox
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
			nameof(Value), typeof(double?), typeof(DoubleEditBox),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

		private bool _showingValue;

		public event EventHandler ValueChanged;

		public double? Value
		{
			get { return (double?)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public double? Minimum { get; set; }

		public double? Maximum { get; set; }

		/// <summary>Numeric format string the value is shown with.</summary>
		public string Format { get; set; }

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			if (_showingValue)
				return;
			Value = double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value) ? value : null;
		}

		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			if (Value.HasValue)
			{
				double clamped = Math.Min(Math.Max(Value.Value, Minimum ?? double.MinValue), Maximum ?? double.MaxValue);
				Value = clamped;
			}
		}

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var box = (DoubleEditBox)d;
			if (e.NewValue == null)
			{
				if (box.Text.Length != 0 && double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out _))
					box.Text = string.Empty;
			}
			else if (!(double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double current) && current == (double)e.NewValue))
			{
				// The shown (formatted) text is not read back, so the value is not rounded to the format.
				box._showingValue = true;
				box.Text = ((double)e.NewValue).ToString(box.Format, CultureInfo.CurrentCulture);
				box._showingValue = false;
			}
			box.ValueChanged?.Invoke(box, EventArgs.Empty);
		}
	}
}
