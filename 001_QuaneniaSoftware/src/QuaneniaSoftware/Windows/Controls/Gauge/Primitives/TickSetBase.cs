using System;
using System.ComponentModel;
using System.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Serves as the base class for tick sets: the range of values (minimum, maximum, direction, logarithmic base) that
	/// its pointers, ranges and ticks inherit.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class TickSetBase : GaugeElement {

		/// <summary>Identifies the IsLogarithmic attached dependency property.</summary>
		public static readonly DependencyProperty IsLogarithmicProperty = DependencyProperty.RegisterAttached("IsLogarithmic", typeof(bool), typeof(TickSetBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Identifies the IsReversed attached dependency property.</summary>
		public static readonly DependencyProperty IsReversedProperty = DependencyProperty.RegisterAttached("IsReversed", typeof(bool), typeof(TickSetBase), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Identifies the LogarithmicBase attached dependency property.</summary>
		public static readonly DependencyProperty LogarithmicBaseProperty = DependencyProperty.RegisterAttached("LogarithmicBase", typeof(double), typeof(TickSetBase), new FrameworkPropertyMetadata(10d, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Identifies the Maximum attached dependency property.</summary>
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.RegisterAttached("Maximum", typeof(double), typeof(TickSetBase), new FrameworkPropertyMetadata(100d, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Identifies the Minimum attached dependency property.</summary>
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.RegisterAttached("Minimum", typeof(double), typeof(TickSetBase), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>Gets or sets whether the scale is logarithmic.</summary>
		public bool IsLogarithmic {
			get { return (bool)this.GetValue(IsLogarithmicProperty); }
			set { this.SetValue(IsLogarithmicProperty, value); }
		}

		/// <summary>Gets or sets whether the scale runs from maximum to minimum.</summary>
		public bool IsReversed {
			get { return (bool)this.GetValue(IsReversedProperty); }
			set { this.SetValue(IsReversedProperty, value); }
		}

		/// <summary>Gets or sets the logarithm base of a logarithmic scale.</summary>
		public double LogarithmicBase {
			get { return (double)this.GetValue(LogarithmicBaseProperty); }
			set { this.SetValue(LogarithmicBaseProperty, value); }
		}

		/// <summary>Gets or sets the scale maximum.</summary>
		public double Maximum {
			get { return (double)this.GetValue(MaximumProperty); }
			set { this.SetValue(MaximumProperty, value); }
		}

		/// <summary>Gets or sets the scale minimum.</summary>
		public double Minimum {
			get { return (double)this.GetValue(MinimumProperty); }
			set { this.SetValue(MinimumProperty, value); }
		}
	}
}
