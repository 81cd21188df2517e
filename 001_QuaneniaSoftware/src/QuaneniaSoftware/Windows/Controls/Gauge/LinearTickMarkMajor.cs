using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a major tick mark on an <see cref="ILinearScale"/>.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearTickMarkMajor : LinearTickMarkBase {

		/// <summary>
		/// Identifies the <see cref="EndValue"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EndValueProperty = QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RangeBase.EndValueProperty.AddOwner(typeof(LinearTickMarkMajor), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="MaximumTickVisibility"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MaximumTickVisibilityProperty = DependencyProperty.Register("MaximumTickVisibility", typeof(TickVisibility), typeof(LinearTickMarkMajor), new FrameworkPropertyMetadata(TickVisibility.Always, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="MinimumTickVisibility"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MinimumTickVisibilityProperty = DependencyProperty.Register("MinimumTickVisibility", typeof(TickVisibility), typeof(LinearTickMarkMajor), new FrameworkPropertyMetadata(TickVisibility.Always, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="SkipValues"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SkipValuesProperty = DependencyProperty.Register("SkipValues", typeof(DoubleCollection), typeof(LinearTickMarkMajor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="StartValue"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty StartValueProperty = QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RangeBase.StartValueProperty.AddOwner(typeof(LinearTickMarkMajor), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Gets or sets the ending value of the area in which this range is significant.
		/// </summary>
		/// <value>The ending value of the area in which this range is significant.</value>
		public double EndValue {
			get { return (double)this.GetValue(LinearTickMarkMajor.EndValueProperty); }
			set { this.SetValue(LinearTickMarkMajor.EndValueProperty, value); }
		}

		/// <summary>
		/// Returns the values used for drawing tick marks.
		/// </summary>
		/// <returns>A <see cref="DoubleCollection"/> of tick mark values.</returns>
		protected override DoubleCollection GetValues() {
			return GetMajorTicks(this.StartValue, this.EndValue, this.SkipValues, this.MaximumTickVisibility, this.MinimumTickVisibility);
		}

		/// <summary>
		/// Gets or sets a value indicating whether this tick is hidden on the maximum side of the scale or displayed dominantly on charts.
		/// </summary>
		/// <value>A value indicating whether this tick is hidden on the maximum side of the scale or displayed dominantly on charts.</value>
		public TickVisibility MaximumTickVisibility {
			get { return (TickVisibility)this.GetValue(LinearTickMarkMajor.MaximumTickVisibilityProperty); }
			set { this.SetValue(LinearTickMarkMajor.MaximumTickVisibilityProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this tick is hidden on the minimum side of the scale or displayed dominantly on charts.
		/// </summary>
		/// <value>A value indicating whether this tick is hidden on the minimum side of the scale or displayed dominantly on charts.</value>
		public TickVisibility MinimumTickVisibility {
			get { return (TickVisibility)this.GetValue(LinearTickMarkMajor.MinimumTickVisibilityProperty); }
			set { this.SetValue(LinearTickMarkMajor.MinimumTickVisibilityProperty, value); }
		}

		/// <summary>
		/// Gets or sets a collection of numbers at which the majors should be skipped.
		/// </summary>
		/// <value>A collection of numbers at which the majors should be skipped.</value>
		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public DoubleCollection SkipValues {
			get { return (DoubleCollection)this.GetValue(LinearTickMarkMajor.SkipValuesProperty); }
			set { this.SetValue(LinearTickMarkMajor.SkipValuesProperty, value); }
		}

		/// <summary>
		/// Gets or sets the starting value of the area in which this range is significant.
		/// </summary>
		/// <value>The starting value of the area in which this range is significant.</value>
		public double StartValue {
			get { return (double)this.GetValue(LinearTickMarkMajor.StartValueProperty); }
			set { this.SetValue(LinearTickMarkMajor.StartValueProperty, value); }
		}
	}
}
