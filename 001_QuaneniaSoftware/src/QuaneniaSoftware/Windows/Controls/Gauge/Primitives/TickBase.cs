using System.ComponentModel;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>Serves as the base class for ticks: the intervals at which tick values are placed, and the ticks' turn.</summary>
	[DesignTimeVisible(false)]
	public abstract class TickBase : GaugeScaleElement {

		/// <summary>Identifies the Angle dependency property.</summary>
		public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(TickBase), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the IntervalOrigin dependency property.</summary>
		public static readonly DependencyProperty IntervalOriginProperty = DependencyProperty.Register("IntervalOrigin", typeof(IntervalOrigin), typeof(TickBase), new FrameworkPropertyMetadata(IntervalOrigin.Minimum, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the MajorInterval dependency property.</summary>
		public static readonly DependencyProperty MajorIntervalProperty = DependencyProperty.Register("MajorInterval", typeof(double), typeof(TickBase), new FrameworkPropertyMetadata(10d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the MajorIntervalType dependency property.</summary>
		public static readonly DependencyProperty MajorIntervalTypeProperty = DependencyProperty.Register("MajorIntervalType", typeof(IntervalType), typeof(TickBase), new FrameworkPropertyMetadata(IntervalType.Auto, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the MinorInterval dependency property.</summary>
		public static readonly DependencyProperty MinorIntervalProperty = DependencyProperty.Register("MinorInterval", typeof(double), typeof(TickBase), new FrameworkPropertyMetadata(2d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the MinorIntervalType dependency property.</summary>
		public static readonly DependencyProperty MinorIntervalTypeProperty = DependencyProperty.Register("MinorIntervalType", typeof(IntervalType), typeof(TickBase), new FrameworkPropertyMetadata(IntervalType.Auto, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Gets or sets the angle by which each tick is turned.</summary>
		public double Angle {
			get { return (double)this.GetValue(AngleProperty); }
			set { this.SetValue(AngleProperty, value); }
		}

		/// <summary>Gets or sets the value from which intervals are counted.</summary>
		public IntervalOrigin IntervalOrigin {
			get { return (IntervalOrigin)this.GetValue(IntervalOriginProperty); }
			set { this.SetValue(IntervalOriginProperty, value); }
		}

		/// <summary>Gets or sets the step between major ticks (the power base on a logarithmic scale).</summary>
		public double MajorInterval {
			get { return (double)this.GetValue(MajorIntervalProperty); }
			set { this.SetValue(MajorIntervalProperty, value); }
		}

		/// <summary>Gets or sets how the major interval steps.</summary>
		public IntervalType MajorIntervalType {
			get { return (IntervalType)this.GetValue(MajorIntervalTypeProperty); }
			set { this.SetValue(MajorIntervalTypeProperty, value); }
		}

		/// <summary>Gets or sets the step between minor ticks.</summary>
		public double MinorInterval {
			get { return (double)this.GetValue(MinorIntervalProperty); }
			set { this.SetValue(MinorIntervalProperty, value); }
		}

		/// <summary>Gets or sets how the minor interval steps.</summary>
		public IntervalType MinorIntervalType {
			get { return (IntervalType)this.GetValue(MinorIntervalTypeProperty); }
			set { this.SetValue(MinorIntervalTypeProperty, value); }
		}
	}
}
