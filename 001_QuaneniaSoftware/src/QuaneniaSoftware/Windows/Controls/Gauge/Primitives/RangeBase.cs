using System.ComponentModel;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>Serves as the base class for ranges: a band of the scale from a start value to an end value.</summary>
	[DesignTimeVisible(false)]
	public abstract class RangeBase : GaugeScaleElement {

		/// <summary>Identifies the EndValue dependency property.</summary>
		public static readonly DependencyProperty EndValueProperty = DependencyProperty.Register("EndValue", typeof(double), typeof(RangeBase), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the StartValue dependency property.</summary>
		public static readonly DependencyProperty StartValueProperty = DependencyProperty.Register("StartValue", typeof(double), typeof(RangeBase), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Gets or sets the value at which the range ends; NaN is the end of the scale.</summary>
		public double EndValue {
			get { return (double)this.GetValue(EndValueProperty); }
			set { this.SetValue(EndValueProperty, value); }
		}

		/// <summary>Gets or sets the value at which the range starts; NaN is the start of the scale.</summary>
		public double StartValue {
			get { return (double)this.GetValue(StartValueProperty); }
			set { this.SetValue(StartValueProperty, value); }
		}
	}
}
