using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a label for a tick mark on an <see cref="ILinearScale"/>.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearTickLabelMajor : LinearTickLabelBase {

		/// <summary>
		/// Identifies the <see cref="EndValue"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EndValueProperty = QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RangeBase.EndValueProperty.AddOwner(typeof(LinearTickLabelMajor), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="MaximumTickVisibility"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MaximumTickVisibilityProperty = LinearTickMarkMajor.MaximumTickVisibilityProperty.AddOwner(typeof(LinearTickLabelMajor), new FrameworkPropertyMetadata(TickVisibility.Always, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="MinimumTickVisibility"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty MinimumTickVisibilityProperty = LinearTickMarkMajor.MinimumTickVisibilityProperty.AddOwner(typeof(LinearTickLabelMajor), new FrameworkPropertyMetadata(TickVisibility.Always, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="SkipValues"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty SkipValuesProperty = LinearTickMarkMajor.SkipValuesProperty.AddOwner(typeof(LinearTickLabelMajor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="StartValue"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty StartValueProperty = QuaneniaSoftware.Windows.Controls.Gauge.Primitives.RangeBase.StartValueProperty.AddOwner(typeof(LinearTickLabelMajor), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Gets or sets the ending value of the area in which this range is significant.
		/// </summary>
		/// <value>The ending value of the area in which this range is significant.</value>
		public double EndValue {
			get { return (double)this.GetValue(LinearTickLabelMajor.EndValueProperty); }
			set { this.SetValue(LinearTickLabelMajor.EndValueProperty, value); }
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
			get { return (TickVisibility)this.GetValue(LinearTickLabelMajor.MaximumTickVisibilityProperty); }
			set { this.SetValue(LinearTickLabelMajor.MaximumTickVisibilityProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this tick is hidden on the minimum side of the scale or displayed dominantly on charts.
		/// </summary>
		/// <value>A value indicating whether this tick is hidden on the minimum side of the scale or displayed dominantly on charts.</value>
		public TickVisibility MinimumTickVisibility {
			get { return (TickVisibility)this.GetValue(LinearTickLabelMajor.MinimumTickVisibilityProperty); }
			set { this.SetValue(LinearTickLabelMajor.MinimumTickVisibilityProperty, value); }
		}

		/// <summary>
		/// Gets or sets a collection of numbers at which the majors should be skipped.
		/// </summary>
		/// <value>A collection of numbers at which the majors should be skipped.</value>
		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public DoubleCollection SkipValues {
			get { return (DoubleCollection)this.GetValue(LinearTickLabelMajor.SkipValuesProperty); }
			set { this.SetValue(LinearTickLabelMajor.SkipValuesProperty, value); }
		}

		/// <summary>
		/// Gets or sets the starting value of the area in which this range is significant.
		/// </summary>
		/// <value>The starting value of the area in which this range is significant.</value>
		public double StartValue {
			get { return (double)this.GetValue(LinearTickLabelMajor.StartValueProperty); }
			set { this.SetValue(LinearTickLabelMajor.StartValueProperty, value); }
		}
	}
}
