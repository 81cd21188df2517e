// Stand-in for the vendor's editors library (QuaneniaSoftware.Editors.Wpf), which cannot be had:
// the date and time edit box, shown here as a plain date picker.
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuaneniaSoftware.Windows.Controls.Editors
{
	/// <summary>An edit box for a date and time, empty when it has no value.</summary>
	public class DateTimeEditBox : DatePicker
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
			nameof(Value), typeof(DateTime?), typeof(DateTimeEditBox),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				(d, e) => ((DateTimeEditBox)d).SelectedDate = (DateTime?)e.NewValue));

		public DateTimeEditBox()
		{
			SelectedDateChanged += (s, e) => Value = SelectedDate;
		}

		public DateTime? Value
		{
			get => (DateTime?)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}
	}
}
