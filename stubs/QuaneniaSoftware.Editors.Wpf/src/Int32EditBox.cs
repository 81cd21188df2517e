// Stand-in for the vendor's editors library (QuaneniaSoftware.Editors.Wpf), which cannot be had:
// the whole-number edit box, shown here as a plain text box.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.quaneniasoftware.com/winfx/xaml/editors", "QuaneniaSoftware.Windows.Controls.Editors")]

namespace QuaneniaSoftware.Windows.Controls.Editors
{
	/// <summary>An edit box for a whole number, empty when it has no value.</summary>
	public class Int32EditBox : TextBox
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
			nameof(Value), typeof(int?), typeof(Int32EditBox),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

		public int? Value
		{
			get { return (int?)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		public int? Minimum { get; set; }

		public int? Maximum { get; set; }

		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			if (Value.HasValue)
			{
				Value = System.Math.Min(System.Math.Max(Value.Value, Minimum ?? int.MinValue), Maximum ?? int.MaxValue);
			}
		}

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			Value = int.TryParse(Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int value) ? value : null;
		}

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var box = (Int32EditBox)d;
			string text = e.NewValue == null ? string.Empty : ((int)e.NewValue).ToString(CultureInfo.CurrentCulture);
			if (box.Text != text && !(e.NewValue != null && int.TryParse(box.Text, out int current) && current == (int)e.NewValue))
			{
				box.Text = text;
			}
		}
	}
}
