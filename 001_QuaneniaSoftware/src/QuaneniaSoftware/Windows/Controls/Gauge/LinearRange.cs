using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Gauge {

	/// <summary>
	/// Represents a range on an <see cref="ILinearScale"/>.
	/// </summary>
	[DesignTimeVisible(false)]
	public class LinearRange : RangeBase {

		/// <summary>
		/// Identifies the <see cref="EndAscent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EndAscentProperty = DependencyProperty.Register("EndAscent", typeof(Unit), typeof(LinearRange), new FrameworkPropertyMetadata(Unit.Pixel(5.0), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="StartAscent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty StartAscentProperty = DependencyProperty.Register("StartAscent", typeof(Unit), typeof(LinearRange), new FrameworkPropertyMetadata(Unit.Pixel(5.0), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Gets or sets a <see cref="Unit"/> that defines the ascent of the end of the range.
		/// </summary>
		/// <value>The ascent of the end of the range.</value>
		public Unit EndAscent {
			get { return (Unit)this.GetValue(LinearRange.EndAscentProperty); }
			set { this.SetValue(LinearRange.EndAscentProperty, value); }
		}

		/// <summary>
		/// Renders the gauge element to the drawing context.
		/// </summary>
		/// <param name="drawingContext"><see cref="DrawingContext"/> object to draw.</param>
#if VISIBILITY_INTERNAL
		internal
#else
		protected
#endif
			override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			// Calculate values relative to the minimum
			Point center = new Point(this.ActualWidth / 2.0, this.ActualHeight / 2.0);
			double maximum = this.Maximum;
			double minimum = this.Minimum;
			double startValue = this.StartValue - minimum;
			double endValue = this.EndValue - minimum;
			if (startValue == endValue)
				return;

			Point point1 = new Point();
			Point point2 = new Point();
			Point point3 = new Point();
			Point point4 = new Point();

			if (this.Orientation == Orientation.Vertical) {
				double startAscent = this.StartAscent.GetPixels(ActualWidth);
				double endAscent = this.EndAscent.GetPixels(ActualWidth);
				if (endValue < startValue) {
					double temp = startValue;
					startValue = endValue;
					endValue = temp;
					temp = startAscent;
					startAscent = endAscent;
					endAscent = temp;
				}

				double barExtent = this.ScaleBarExtent;
				double barAscent = this.ScaleBarAscent;
				double ratio = barExtent / (maximum - minimum);

				if (this.IsLogarithmic) {
					double logarithmicBase = this.LogarithmicBase;
					double logMinimum = 0;
					if (minimum != 0) logMinimum = Math.Log(minimum, logarithmicBase);

					ratio = barExtent / (Math.Log(maximum, logarithmicBase) - logMinimum);
					startValue = Math.Log(startValue + minimum, logarithmicBase) - logMinimum;
					endValue = Math.Log(endValue + minimum, logarithmicBase) - logMinimum;
				}

				if (this.IsReversed) {
					double barYOffset = center.Y - barExtent / 2.0;
					point1.Y = point2.Y = barYOffset + endValue * ratio;
					point3.Y = point4.Y = barYOffset + startValue * ratio;
				}
				else {
					double barYOffset = center.Y + barExtent / 2.0;
					point1.Y = point2.Y = barYOffset - endValue * ratio;
					point3.Y = point4.Y = barYOffset - startValue * ratio;
				}

				double scaleOffsetPixels = this.ScaleOffset.GetPixels(ActualWidth);
				double barXOffset;
				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						barXOffset = center.X - scaleOffsetPixels;
						point2.X = point3.X = barXOffset - barAscent / 2.0;
						point1.X = point2.X - endAscent;
						point4.X = point3.X - startAscent;
						break;
					case ScalePlacement.Outside:
						barXOffset = center.X + scaleOffsetPixels;
						point1.X = point4.X = barXOffset + barAscent / 2.0;
						point2.X = point1.X + endAscent;
						point3.X = point4.X + startAscent;
						break;
					case ScalePlacement.Overlay:
						barXOffset = center.X + scaleOffsetPixels;
						point1.X = barXOffset - endAscent / 2.0;
						point2.X = barXOffset + endAscent / 2.0;
						point4.X = barXOffset - startAscent / 2.0;
						point3.X = barXOffset + startAscent / 2.0;
						break;
				}

				if (this.IsReversed) {
					Point p = point1;
					point1 = point4;
					point4 = p;
					p = point2;
					point2 = point3;
					point3 = p;
				}
			}
			else {
				double startAscent = this.StartAscent.GetPixels(ActualHeight);
				double endAscent = this.EndAscent.GetPixels(ActualHeight);
				if (endValue < startValue) {
					double temp = startValue;
					startValue = endValue;
					endValue = temp;
					temp = startAscent;
					startAscent = endAscent;
					endAscent = temp;
				}

				double barExtent = this.ScaleBarExtent;
				double barAscent = this.ScaleBarAscent;
				double ratio = barExtent / (maximum - minimum);

				if (this.IsLogarithmic) {
					double logarithmicBase = this.LogarithmicBase;
					double logMinimum = 0;
					if (minimum != 0) logMinimum = Math.Log(minimum, logarithmicBase);

					ratio = barExtent / (Math.Log(maximum, logarithmicBase) - logMinimum);
					startValue = Math.Log(startValue + minimum, logarithmicBase) - logMinimum;
					endValue = Math.Log(endValue + minimum, logarithmicBase) - logMinimum;
				}

				if (this.IsReversed) {
					double barXOffset = center.X + barExtent / 2.0;
					point1.X = point4.X = barXOffset - startValue * ratio;
					point2.X = point3.X = barXOffset - endValue * ratio;
				}
				else {
					double barXOffset = center.X - barExtent / 2.0;
					point1.X = point4.X = barXOffset + startValue * ratio;
					point2.X = point3.X = barXOffset + endValue * ratio;
				}

				double scaleOffsetPixels = this.ScaleOffset.GetPixels(ActualHeight);
				double barYOffset;
				switch (this.ScalePlacement) {
					case ScalePlacement.Inside:
						barYOffset = center.Y + scaleOffsetPixels;
						point1.Y = point2.Y = barYOffset + barAscent / 2.0;
						point4.Y = point1.Y + startAscent;
						point3.Y = point2.Y + endAscent;
						break;
					case ScalePlacement.Outside:
						barYOffset = center.Y - scaleOffsetPixels;
						point3.Y = point4.Y = barYOffset - barAscent / 2.0;
						point1.Y = point4.Y - startAscent;
						point2.Y = point3.Y - endAscent;
						break;
					case ScalePlacement.Overlay:
						barYOffset = center.Y - scaleOffsetPixels;
						point1.Y = barYOffset - startAscent / 2.0;
						point4.Y = barYOffset + startAscent / 2.0;
						point2.Y = barYOffset - endAscent / 2.0;
						point3.Y = barYOffset + endAscent / 2.0;
						break;
				}

				if (this.IsReversed) {
					Point p = point1;
					point1 = point2;
					point2 = p;
					p = point4;
					point4 = point3;
					point3 = p;
				}
			}

			Pen borderPen;
			if ((0.0 != this.BorderWidth) && (this.BorderBrush != null)) {
				borderPen = new Pen();
				borderPen.Brush = this.BorderBrush;
				borderPen.DashStyle = this.BorderDashStyle;
				borderPen.Thickness = this.BorderWidth;
			}
			else
				borderPen = null;

			PathFigure pf = new PathFigure();
			pf.StartPoint = point1;
			pf.Segments.Add(new LineSegment(point2, true));
			pf.Segments.Add(new LineSegment(point3, true));
			pf.Segments.Add(new LineSegment(point4, true));
			pf.Segments.Add(new LineSegment(point1, true));
			pf.IsClosed = true;

			PathGeometry pg = new PathGeometry();
			pg.Figures.Add(pf);
			if (this.HasDropShadow) {
				ShadowHelper.DrawShadow(drawingContext, pg, 2.0, 2.0);
			}
			drawingContext.DrawGeometry(this.Background, borderPen, pg);
			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets the orientation of the owning gauge.
		/// </summary>
		/// <value>The orientation of the owning gauge.</value>
#if VISIBILITY_INTERNAL
		internal
#else
		protected
#endif
			Orientation Orientation {
			get { return (Orientation)this.GetValue(LinearGauge.OrientationProperty); }
		}

		/// <summary>
		/// Gets the ascent of the scale's bar.
		/// </summary>
		/// <value>The ascent of the scale's bar.</value>
#if VISIBILITY_INTERNAL
		internal
#else
		protected
#endif
			double ScaleBarAscent {
			get {
				Unit tempUnit = LinearScale.GetBarAscent(this);
				return
					((Orientation == Orientation.Horizontal)
					? tempUnit.GetPixels(ActualHeight)
					: tempUnit.GetPixels(ActualWidth)
				);
			}
		}

		/// <summary>
		/// Gets the extent of the scale's bar.
		/// </summary>
		/// <value>The extent of the scale's bar.</value>
#if VISIBILITY_INTERNAL
		internal
#else
		protected
#endif
			double ScaleBarExtent {
			get {
				Unit tempUnit = ScaleBase.GetBarExtent(this);
				return
					((Orientation == Orientation.Vertical)
					? tempUnit.GetPixels(ActualHeight)
					: tempUnit.GetPixels(ActualWidth)
				);
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="Unit"/> that defines the ascent of the start of the range.
		/// </summary>
		/// <value>The ascent of the start of the range.</value>
		public Unit StartAscent {
			get { return (Unit)this.GetValue(LinearRange.StartAscentProperty); }
			set { this.SetValue(LinearRange.StartAscentProperty, value); }
		}
	}
}
