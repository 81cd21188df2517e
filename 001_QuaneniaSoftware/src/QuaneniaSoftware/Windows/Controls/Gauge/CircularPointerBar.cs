/*
 * Draws a gauge pointer as a filled ring sector that runs from a chosen origin (scale minimum,
 * maximum or zero) to the angle of the current value. The static constructor registers BarOrigin
 * and gives this type its own pointer size defaults, all marked to re-render on change. OnRender
 * first finds the sector's radius from the scale placement, then resolves the origin, turns it
 * into a start angle and sweep, and draws the sector with an optional border pen and drop shadow
 * before calling the base render.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{

	/// <summary>
	/// Represents a circular indicator with a bar as the pointer representation.
	/// </summary>
	[DesignTimeVisible(false)]
	public class CircularPointerBar : CircularPointerBase
	{
		
		/// <summary>
		/// Identifies the <see cref="BarOrigin" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty BarOriginProperty;

		/// <summary>
		/// Initializes the <see cref="CircularPointerBar"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static CircularPointerBar() {
			// AffectsRender makes a BarOrigin change re-run OnRender without a new layout pass.
			BarOriginProperty = DependencyProperty.Register("BarOrigin", typeof(PointerBarOrigin), typeof(CircularPointerBar), new FrameworkPropertyMetadata(PointerBarOrigin.Minimum, FrameworkPropertyMetadataOptions.AffectsRender));
			
			// These overrides apply only to this type, giving a default ascent of 5 pixels and
			// extent of 10 pixels.
			PointerBase.PointerAscentProperty.OverrideMetadata(typeof(CircularPointerBar), new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsRender));
			PointerBase.PointerExtentProperty.OverrideMetadata(typeof(CircularPointerBar), new FrameworkPropertyMetadata(Unit.Pixel(10), FrameworkPropertyMetadataOptions.AffectsRender));
		}
		
		/// <summary>
		/// Gets or sets the indicator's bar origin.
		/// </summary>
		/// <value>The indicator's bar origin.</value>
		public PointerBarOrigin BarOrigin {
			get { return (PointerBarOrigin)this.GetValue(BarOriginProperty); }
			set { this.SetValue(BarOriginProperty, value); }
		}

		/// <summary>
		/// Called when rendering occurs.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		/// <exception cref="System.ArgumentNullException">drawingContext</exception>
		protected override void OnRender(DrawingContext drawingContext) {
			if (null == drawingContext)
				throw new ArgumentNullException("drawingContext");
			
			double angle = this.ValueAngle;
			Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			double pointerExtent = this.PointerExtent.GetPixels(this.Radius), ascent;
			// ascent first holds the scale offset in pixels and is then replaced by the sector's
			// radius for the placement.
			ascent = this.ScaleOffset.GetPixels(this.Radius);
			ScalePlacement scalePlacement = this.ScalePlacement;
			// With Radius 100, ScaleBarExtent 10, extent 10 and offset 5, Inside gives 85, Outside
			// 115 and Overlay 105.
			switch (scalePlacement) {
				case ScalePlacement.Inside:
					ascent = this.Radius - this.ScaleBarExtent - ascent;
					break;
				case ScalePlacement.Outside:
					ascent = this.Radius + pointerExtent + ascent;
					break;
				case ScalePlacement.Overlay:
					ascent = this.Radius - this.ScaleBarExtent / 2 + pointerExtent / 2 + ascent;
					break;
				default:
					ascent = this.Radius + pointerExtent + ascent;
					break;
			}
			if (ascent <= 0)
				return;

			Pen pen;
			// A border pen is built only when there is a brush and a nonzero width.
			if ((this.BorderBrush != null) && (this.BorderWidth != 0D)) {
				pen = new Pen();
				pen.Brush = this.BorderBrush;
				pen.DashStyle = this.BorderDashStyle;
				pen.Thickness = this.BorderWidth;
			} else
				pen = null;

			PointerBarOrigin barOrigin = this.BarOrigin;
			// A Zero origin is replaced by Maximum for an all-nonpositive, unreversed range, or by
			// Minimum for an all-nonnegative, reversed range.
			if (barOrigin == PointerBarOrigin.Zero) {
				if ((this.Maximum <= 0) && (this.Minimum < 0) && !this.IsReversed)
					barOrigin = PointerBarOrigin.Maximum;
				else if ((this.Maximum > 0) && (this.Minimum >= 0) && this.IsReversed)
					barOrigin = PointerBarOrigin.Minimum;
			}

			double startAngle = AlgorithmHelper.Normalize(this.StartAngle), zeroAngle;
			// When the origin is at the far end of the sweep, the sector runs from the value to
			// that end: sweep 270 and angle 90 give start plus 90 and sweep 180.
			if (this.IsReversed ? (barOrigin == PointerBarOrigin.Minimum) : (barOrigin == PointerBarOrigin.Maximum)) {
				startAngle = AlgorithmHelper.Normalize(startAngle + angle);
				angle = this.SweepAngle - angle;
			} else if (barOrigin == PointerBarOrigin.Zero) {
				zeroAngle = this.CalculateAngle(0);
				// The sector spans between zero and the value, whichever comes first: zero at 135
				// and value at 90 give start plus 90 and sweep 45.
				if (angle < zeroAngle) {
					startAngle = AlgorithmHelper.Normalize(startAngle + angle);
					angle = zeroAngle - angle;
				} else {
					startAngle = AlgorithmHelper.Normalize(startAngle + zeroAngle);
					angle -= zeroAngle;
				}
			}
			// A value sitting at the origin gives no sweep, so nothing is drawn.
			if (angle <= 0)
				return;

			Geometry geometry = GeometryBuilder.CreateGeometry(new RingSectorShape(center, ascent, pointerExtent, startAngle, angle));
			// The shadow is drawn before the fill so it lies beneath the bar.
			if (this.HasDropShadow) ShadowHelper.DrawDropShadow(drawingContext, geometry, 2, 2);
			drawingContext.DrawGeometry(this.Background, pen, geometry);
			base.OnRender(drawingContext);
		}
		
	}
}
