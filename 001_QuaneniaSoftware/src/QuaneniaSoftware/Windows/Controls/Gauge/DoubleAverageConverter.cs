using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using QuaneniaSoftware.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge {
	/// <summary>Represents a value converter that moves an average along.</summary>
	[ValueConversion(typeof(double), typeof(double))]
	public class DoubleAverageConverter : DependencyObject, IValueConverter {

		private double						cumulativeAverage;
		private int							currentValueCount;
		private Queue<double>				valueCountQueue;

		/// <summary>Identifies the <see cref="ValueCount" /> dependency property.</summary>
		public static readonly DependencyProperty ValueCountProperty = DependencyProperty.Register("ValueCount", typeof(int), typeof(DoubleAverageConverter), new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(ValueCountProperty_Changed)), new ValidateValueCallback(ValueCountProperty_Validate));

		private static void ValueCountProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			DoubleAverageConverter doubleAverageConverter	= (DoubleAverageConverter)d;
			if (-1 == doubleAverageConverter.ValueCount) {
				doubleAverageConverter.valueCountQueue		= null;
			} else {
				doubleAverageConverter.cumulativeAverage	= 0;
				doubleAverageConverter.currentValueCount	= 0;
			}
		}

		private static bool ValueCountProperty_Validate(object value) {
			return ValidationHelper.ValidateInt32IsBetweenInclusive(value, -1, int.MaxValue);
		}
		
		public int ValueCount {
			get { return (int)this.GetValue(ValueCountProperty); }
			set { this.SetValue(ValueCountProperty, value); }
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if (!(value is double))
				throw new ArgumentException("The value must be a double.");

			// Check if calculating a moving average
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

				// Add all of the values from the queue
				double total	= 0.0d;
				foreach (double simpleValue in this.valueCountQueue)
					total		+= simpleValue;
				
				// Return the average
				return total / this.valueCountQueue.Count;

			// Otherwise cumulative average
			} else {
				
				// Force it to a cumulative average
				if (this.currentValueCount == 0) {
					this.cumulativeAverage	= (double)value;
				} else {
					this.cumulativeAverage	+= ((double)value - this.cumulativeAverage) / (currentValueCount + 1);
				}

				this.currentValueCount++;
			}
			
			return this.cumulativeAverage;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

	}
}
