using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Serves as the base class for the elements drawn on a scale (scales, tick sets' pointers, ranges and ticks): their
	/// fill, border and drop shadow, their placement against the scale bar, and the scale values they inherit from
	/// their <see cref="TickSetBase"/>.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class GaugeScaleElement : GaugeElement {

		/// <summary>Identifies the Background dependency property.</summary>
		public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(GaugeScaleElement), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the BorderBrush dependency property.</summary>
		public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(GaugeScaleElement), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the BorderWidth dependency property.</summary>
		public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(double), typeof(GaugeScaleElement), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender), QuaneniaSoftware.Windows.Data.ValidationHelper.ValidateDoubleIsPositive);

		/// <summary>Identifies the BorderDashStyle dependency property.</summary>
		public static readonly DependencyProperty BorderDashStyleProperty = DependencyProperty.Register("BorderDashStyle", typeof(DashStyle), typeof(GaugeScaleElement), new FrameworkPropertyMetadata(DashStyles.Solid, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the HasDropShadow dependency property.</summary>
		public static readonly DependencyProperty HasDropShadowProperty = DependencyProperty.Register("HasDropShadow", typeof(bool), typeof(GaugeScaleElement), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the ScalePlacement dependency property.</summary>
		public static readonly DependencyProperty ScalePlacementProperty = DependencyProperty.Register("ScalePlacement", typeof(ScalePlacement), typeof(GaugeScaleElement), new FrameworkPropertyMetadata(ScalePlacement.Overlay, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the ScaleOffset dependency property.</summary>
		public static readonly DependencyProperty ScaleOffsetProperty = DependencyProperty.Register("ScaleOffset", typeof(Unit), typeof(GaugeScaleElement), new FrameworkPropertyMetadata(Unit.Pixel(0d), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Gets or sets the fill brush.</summary>
		public Brush Background {
			get { return (Brush)this.GetValue(BackgroundProperty); }
			set { this.SetValue(BackgroundProperty, value); }
		}

		/// <summary>Gets or sets the border brush.</summary>
		public Brush BorderBrush {
			get { return (Brush)this.GetValue(BorderBrushProperty); }
			set { this.SetValue(BorderBrushProperty, value); }
		}

		/// <summary>Gets or sets the border width; 0 draws no border.</summary>
		public double BorderWidth {
			get { return (double)this.GetValue(BorderWidthProperty); }
			set { this.SetValue(BorderWidthProperty, value); }
		}

		/// <summary>Gets or sets the dash style of the border.</summary>
		public DashStyle BorderDashStyle {
			get { return (DashStyle)this.GetValue(BorderDashStyleProperty); }
			set { this.SetValue(BorderDashStyleProperty, value); }
		}

		/// <summary>Gets or sets whether a drop shadow is drawn.</summary>
		public bool HasDropShadow {
			get { return (bool)this.GetValue(HasDropShadowProperty); }
			set { this.SetValue(HasDropShadowProperty, value); }
		}

		/// <summary>Gets or sets where the element is placed against the scale bar.</summary>
		public ScalePlacement ScalePlacement {
			get { return (ScalePlacement)this.GetValue(ScalePlacementProperty); }
			set { this.SetValue(ScalePlacementProperty, value); }
		}

		/// <summary>Gets or sets the distance of the element from the scale bar.</summary>
		public Unit ScaleOffset {
			get { return (Unit)this.GetValue(ScaleOffsetProperty); }
			set { this.SetValue(ScaleOffsetProperty, value); }
		}

		/// <summary>Gets the scale minimum inherited from the tick set.</summary>
		public double Minimum {
			get { return (double)this.GetValue(TickSetBase.MinimumProperty); }
		}

		/// <summary>Gets the scale maximum inherited from the tick set.</summary>
		public double Maximum {
			get { return (double)this.GetValue(TickSetBase.MaximumProperty); }
		}

		/// <summary>Gets whether the scale, as inherited from the tick set, runs from maximum to minimum.</summary>
		public bool IsReversed {
			get { return (bool)this.GetValue(TickSetBase.IsReversedProperty); }
		}

		/// <summary>Gets whether the scale, as inherited from the tick set, is logarithmic.</summary>
		public bool IsLogarithmic {
			get { return (bool)this.GetValue(TickSetBase.IsLogarithmicProperty); }
		}

		/// <summary>Gets the logarithm base inherited from the tick set.</summary>
		public double LogarithmicBase {
			get { return (double)this.GetValue(TickSetBase.LogarithmicBaseProperty); }
		}
	}
}
