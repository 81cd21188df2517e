using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using QuaneniaSoftware.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a value converter that tracks a maximum value.</summary>
	[ValueConversion(typeof(double), typeof(double))]
	public class DoubleMaximumConverter : DependencyObject, IValueConverter {

		private Queue<double>				valueCountQueue;

		/// <summary>Identifies the <see cref="ValueCount" /> dependency property.</summary>
		public static readonly DependencyProperty ValueCountProperty = DoubleAverageConverter.ValueCountProperty.AddOwner(typeof(DoubleMaximumConverter), new FrameworkPropertyMetadata(new PropertyChangedCallback(ValueCountProperty_Changed)));

		private static void ValueCountProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			DoubleMaximumConverter doubleMaximumConverter	= (DoubleMaximumConverter)d;
			if (-1 == doubleMaximumConverter.ValueCount) {
				doubleMaximumConverter.valueCountQueue		= null;
			} else {
				doubleMaximumConverter.runningMaximum		= double.MinValue;
			}
		}

		private double						runningMaximum		= double.MinValue;

		public int ValueCount {
			get { return (int)this.GetValue(ValueCountProperty); }
			set { this.SetValue(ValueCountProperty, value); }
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (!(value is double))
				throw new ArgumentException("The value must be a double.");

			// Check if using a moving window
			if (this.ValueCount != -1) {
				
				// Create a queue if required
				if (this.valueCountQueue == null)
					this.valueCountQueue	= new Queue<double>(this.ValueCount);
					
				this.valueCountQueue.Enqueue((double)value);
					
				// Enforce max count if applicable
				while (this.valueCountQueue.Count > this.ValueCount)
					this.valueCountQueue.Dequeue();
					
				// Return 0 if there are no values... so the gauge still has a valid point
				if (this.valueCountQueue.Count == 0)
					return 0.0d;

				// Calculate the max
				double max	= double.MinValue;
				foreach (double simpleValue in this.valueCountQueue) {
					max		= Math.Max(simpleValue, max);
				}
				
				return max;

			} else {
				this.runningMaximum	= Math.Max((double)value, runningMaximum);
			}
			
			return this.runningMaximum;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

	}
}
