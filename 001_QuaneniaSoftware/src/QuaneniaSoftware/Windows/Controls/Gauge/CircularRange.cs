using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	/// <summary>
	/// Represents a scale range, which renders a range of values as a band on a circular scale.
	/// </summary>
	[DesignTimeVisible(false)]
	public class CircularRange : RangeBase
	{
		/// <summary>
		/// Identifies the <see cref="EndExtent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty EndExtentProperty = DependencyProperty.Register("EndExtent", typeof(Unit), typeof(CircularRange), new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="StartExtent"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty StartExtentProperty = DependencyProperty.Register("StartExtent", typeof(Unit), typeof(CircularRange), new FrameworkPropertyMetadata(Unit.Pixel(5), FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Calculates the angle based on a value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The resulting angle.</returns>
		protected double CalculateAngle(double value)
		{
			double min = Minimum, max = Maximum, startAngle = StartAngle, sweepAngle = SweepAngle;
			if (min == max)
			{
				return (IsReversed ? AlgorithmHelper.NormalizeAngle(startAngle + sweepAngle) : AlgorithmHelper.NormalizeAngle(startAngle));
			}
			else
			{
				if (value < min)
					value = min;
				else if (value > max)
					value = max;

				if (IsLogarithmic)
				{
					double logBase = this.LogarithmicBase;
					double angle = 0;
					if (value != 0)
					{
						if (min != 0)
							angle = sweepAngle * (Math.Log(value, logBase) - Math.Log(min, logBase)) / (Math.Log(max, logBase) - Math.Log(min, logBase));
						else
							angle = sweepAngle * Math.Log(value, logBase) / Math.Log(max, logBase);
					}

					if (IsReversed)
						return AlgorithmHelper.NormalizeAngle((startAngle + sweepAngle) - angle);
					else
						return AlgorithmHelper.NormalizeAngle(startAngle + angle);
				}
				else
				{
					double angleIncrement = sweepAngle / (max - min);
					if (IsReversed)
						return AlgorithmHelper.NormalizeAngle(startAngle + (max - value) * angleIncrement);
					else
						return AlgorithmHelper.NormalizeAngle(startAngle + (value - min) * angleIncrement);
				}
			}
		}

		/// <summary>
		/// Called when a visual needs rendered.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			double startValue = StartValue, endValue = EndValue;
			if (startValue != endValue)
			{
				double radius = this.Radius;
				double extentA = StartExtent.GetPixels(radius);
				double extentB = EndExtent.GetPixels(radius);

				if (endValue < startValue)
				{
					double temp = startValue;
					startValue = endValue;
					endValue = temp;
					temp = extentA;
					extentA = extentB;
					extentB = temp;
				}

				// Calculate the angles of the range
				double startAngle = AlgorithmHelper.NormalizeAngle(CalculateAngle(startValue));
				double endAngle = AlgorithmHelper.NormalizeAngle(CalculateAngle(endValue));
				if (IsReversed)
				{
					double temp = startAngle;
					startAngle = endAngle;
					endAngle = temp;
				}

				double sweep = endAngle - startAngle;
				if (sweep == 0)
					return;

				Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
				double outerRadiusA = 0;
				double innerRadiusA = 0;
				double outerRadiusB = 0;
				double innerRadiusB = 0;
				double offset = ScaleOffset.GetPixels(Radius);
				switch (ScalePlacement)
				{
					case ScalePlacement.Inside:
						{
							double outerRadius = radius - ScaleBarExtent - offset;
							outerRadiusA = outerRadius - extentA;
							innerRadiusA = outerRadius;
							outerRadiusB = outerRadius - extentB;
							innerRadiusB = outerRadius;
							break;
						}
					case ScalePlacement.Outside:
					{
						double outerRadius = radius + offset;
						outerRadiusA = outerRadius;
						innerRadiusA = outerRadius + extentA;
						outerRadiusB = outerRadius;
						innerRadiusB = outerRadius + extentB;
						break;
					}
					case ScalePlacement.Overlay:
					{
						double midRadius = radius - ScaleBarExtent / 2 + offset;
						outerRadiusA = midRadius - extentA / 2;
						innerRadiusA = midRadius + extentA / 2;
						outerRadiusB = midRadius - extentB / 2;
						innerRadiusB = midRadius + extentB / 2;
						break;
					}
				}

				if (innerRadiusA < 0)
					innerRadiusA = 0;
				if (outerRadiusA < 0)
					outerRadiusA = 0;
				if (innerRadiusB < 0)
					innerRadiusB = 0;
				if (outerRadiusB < 0)
					outerRadiusB = 0;

				// Create a Geometry instance for the range
				Geometry geometry = GeometryBuilder.CreateGeometry(new ArcDescriptor(center, innerRadiusA, outerRadiusA, innerRadiusB, outerRadiusB, startAngle, sweep));

				// Check if a drop shadow should be drawn
				if (HasDropShadow)
					ShadowHelper.DrawShadow(drawingContext, geometry, 2, 2);

				Pen pen = (BorderBrush != null) && (BorderWidth != 0) ? new Pen() { Brush = BorderBrush, DashStyle = BorderDashStyle, Thickness = BorderWidth } : null;
				drawingContext.DrawGeometry(this.Background, pen, geometry);

				base.OnRender(drawingContext);
			}
		}

		/// <summary>
		/// Gets the radius in which the containing gauge is drawn.
		/// </summary>
		/// <value>The radius.</value>
		protected double Radius
		{
			get { return ((Unit)GetValue(CircularScale.RadiusProperty)).GetPixels(Math.Min(this.ActualWidth / 2, this.ActualHeight / 2)); }
		}

		/// <summary>
		/// Gets the scale thickness as resolved via the <see cref="ScaleBase.BarThickness"/> and
		/// parent scales (in pixels).
		/// </summary>
		/// <value>The scale thickness.</value>
		protected double ScaleBarExtent
		{
			get { return ScaleBase.GetBarExtent(this).GetPixels(this.Radius); }
		}

		/// <summary>
		/// Gets the resolved start angle of the gauge.
		/// </summary>
		/// <value>The start angle.</value>
		protected double StartAngle
		{
			get { return (double)GetValue(CircularScale.StartAngleProperty); }
		}

		/// <summary>
		/// Gets the extent of the start of the range relative to the scale's <see cref="ScalePlacement"/>
		/// property.
		/// </summary>
		/// <value>The extent of the start of the range.</value>
		public Unit StartExtent
		{
			get { return (Unit)GetValue(CircularRange.StartExtentProperty); }
			set { SetValue(CircularRange.StartExtentProperty, value); }
		}

		/// <summary>
		/// Gets the resolved sweep angle of the gauge.
		/// </summary>
		/// <value>The sweep angle.</value>
		protected double SweepAngle
		{
			get { return (double)GetValue(CircularScale.SweepAngleProperty); }
		}

		/// <summary>
		/// Gets the extent of the end of the range relative to the scale's <see cref="ScalePlacement"/>
		/// property.
		/// </summary>
		/// <value>The extent of the end of the range.</value>
		public Unit EndExtent
		{
			get { return (Unit)GetValue(CircularRange.EndExtentProperty); }
			set { SetValue(CircularRange.EndExtentProperty, value); }
		}
	}
}
