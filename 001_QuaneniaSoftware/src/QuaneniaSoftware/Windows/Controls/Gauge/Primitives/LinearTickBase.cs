/*
 * Computes tick values for a linear gauge scale and maps values to pixel distances along the scale
 * bar. Both tick methods go through GetValues, which steps outward from an interval origin (scale
 * minimum, scale maximum or zero) in linear or power-of-interval steps. It keeps values inside the
 * requested window and not close to any excluded value. CalculateExtent clamps a value to the
 * scale range and converts it to a distance using ScaleBarExtent, which resolves the bar-extent
 * Unit against the width or height chosen by Orientation.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Represents the base class for linear ticks.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class LinearTickBase : TickBase
	{
		internal DoubleCollection GetMajorTicks(double minimum, double maximum, DoubleCollection excludedValues, TickVisibility maximumTickVisibility, TickVisibility minimumTickVisibility) {
			return this.GetValues(this.MajorInterval, this.MajorIntervalType, minimum, maximum, excludedValues, maximumTickVisibility, minimumTickVisibility);
		}
		internal DoubleCollection GetMajorAndMinorTicks(double minimum, double maximum, DoubleCollection excludedValues) {
			// Majors are computed with Never for both ends, so scale endpoints are not forced into
			// the combined list.
			DoubleCollection majors = this.GetMajorTicks(minimum, maximum, excludedValues, TickVisibility.Never, TickVisibility.Never);
			DoubleCollection result = this.GetValues(this.MinorInterval, this.MinorIntervalType, minimum, maximum, excludedValues, TickVisibility.Never, TickVisibility.Never);
			// GetValues returns null for a zero or unusable minor interval, and then only the
			// majors are returned.
			if (result == null)
				return majors;
			// The minor collection is passed with the majors to DoubleHelper.Union and is the one
			// handed back.
			DoubleHelper.Union(result, majors);
			return result;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private DoubleCollection GetValues(double interval, IntervalType intervalType, double minimum, double maximum, DoubleCollection excludedValues, TickVisibility maximumTickVisibility, TickVisibility minimumTickVisibility) 
		{
			// A zero interval yields null rather than an empty collection, so callers must check
			// for null.
			if (interval == 0d)
				return null;

			bool isLogarithmic = false;
			if ((intervalType == IntervalType.Auto && this.IsLogarithmic) || intervalType == IntervalType.Logarithmic) {
				isLogarithmic = true;
				// Powers of 1 are always 1, so logarithmic stepping would never move past the
				// scale end and the loop would not finish.
				if (interval == 1d)
					return null;
			}

			// A NaN interval means "use the log base" on logarithmic scales; linear scales get no
			// ticks.
			if (double.IsNaN(interval)) {
				if (!isLogarithmic)
					return null;
				interval = this.LogarithmicBase;
			}

			IntervalOrigin intervalOrigin = this.IntervalOrigin;
			double scaleMaximum = Maximum;
			double scaleMinimum = Minimum;

			// A NaN window bound leaves that side unbounded.
			if (double.IsNaN(minimum))
				minimum = double.NegativeInfinity;
			if (double.IsNaN(maximum))
				maximum = double.PositiveInfinity;
			if (minimum > maximum) {
				double swap = minimum;
				minimum = maximum;
				maximum = swap;
			}

			// If a scale endpoint is excluded, its forced tick is dropped even when visibility
			// asked for it.
			if (excludedValues != null) {
				if (maximumTickVisibility != TickVisibility.Never && excludedValues.Contains(scaleMaximum))
					maximumTickVisibility = TickVisibility.Never;
				if (minimumTickVisibility != TickVisibility.Never && excludedValues.Contains(scaleMinimum))
					minimumTickVisibility = TickVisibility.Never;
			}

			DoubleCollection values = new DoubleCollection();
			int power = 0;
			int index;
			double value;

			switch (intervalOrigin) {
				case IntervalOrigin.Minimum: 
					{
						// The origin end is added unless Never; the far end only when Always,
						// otherwise it needs OnInterval and a step landing on it.
						if (maximumTickVisibility == TickVisibility.Always)
							values.Add(scaleMaximum);
						if (minimumTickVisibility != TickVisibility.Never)
							values.Add(scaleMinimum);

						// Linear stepping starts at the minimum itself, which fails the strict
						// interior test below; logarithmic stepping starts at minimum +
						// interval^0, i.e. minimum + 1.
						value = scaleMinimum;
						if (isLogarithmic)
							value += Math.Pow(interval, power++);
						index = 0;
						do {
							// Example: minimum 0, maximum 10, interval 3 adds 3, 6 and 9, then 12
							// ends the loop; with interval 2.5 and OnInterval, 10 is also added.
							if ((value > scaleMinimum && value < scaleMaximum) || (maximumTickVisibility == TickVisibility.OnInterval && DoubleHelper.AreClose(value, scaleMaximum))) {
								if (value >= minimum && value <= maximum && !DoubleHelper.AreClose(excludedValues, value))
									values.Add(value);
							}
							if (isLogarithmic)
								value = scaleMinimum + Math.Pow(interval, power++);
							else
								value = scaleMinimum + ++index * interval;
						} while (!(value > scaleMaximum));
						break;
					}
				case IntervalOrigin.Maximum: 
					{
						// Mirror of the Minimum case, stepping down from the maximum.
						if (maximumTickVisibility != TickVisibility.Never)
							values.Add(scaleMaximum);
						if (minimumTickVisibility == TickVisibility.Always)
							values.Add(scaleMinimum);

						value = scaleMaximum;
						if (isLogarithmic)
							value -= Math.Pow(interval, power++);
						index = 0;
						do {
							if ((value > scaleMinimum && value < scaleMaximum) || (minimumTickVisibility == TickVisibility.OnInterval && DoubleHelper.AreClose(value, scaleMinimum))) {
								if (value >= minimum && value <= maximum && !DoubleHelper.AreClose(excludedValues, value))
									values.Add(value);
							}
							if (isLogarithmic)
								value = scaleMaximum - Math.Pow(interval, power++);
							else
								value = scaleMaximum - ++index * interval;
						} while (!(value < scaleMinimum));
						break;
					}
				case IntervalOrigin.Zero: 
					{
						if (maximumTickVisibility == TickVisibility.Always)
							values.Add(scaleMaximum);
						if (minimumTickVisibility == TickVisibility.Always)
							values.Add(scaleMinimum);

						// From zero both ends are only forced when Always; the negative half below
						// includes 0 itself when it lies inside the scale.
						index = 0;
						value = 0d;
						// The negative half runs only when the scale reaches zero or below;
						// logarithmic steps give -1, -interval, -interval², and so on.
						if (scaleMinimum <= 0d) {
							do {
								if ((value > scaleMinimum && value < scaleMaximum) 
									|| (maximumTickVisibility == TickVisibility.OnInterval && DoubleHelper.AreClose(value, scaleMaximum)) 
									|| (minimumTickVisibility == TickVisibility.OnInterval && DoubleHelper.AreClose(value, scaleMinimum))) {
									if (value >= minimum && value <= maximum && !DoubleHelper.AreClose(excludedValues, value))
										values.Add(value);
								}
								if (isLogarithmic)
									value = -Math.Pow(interval, power++);
								else
									value = -(++index * interval);
							} while (!(value < scaleMinimum));
						}

						if (scaleMaximum > 0d) {
							value = 0d;
							power = 0;
							index = 0;
							do {
								// Zero was already handled by the negative half, so it is skipped
								// here to avoid adding it twice.
								if (value != 0d) {
									if ((value > scaleMinimum && value < scaleMaximum) 
										|| (maximumTickVisibility == TickVisibility.OnInterval && DoubleHelper.AreClose(value, scaleMaximum)) 
										|| (minimumTickVisibility == TickVisibility.OnInterval && DoubleHelper.AreClose(value, scaleMinimum))) {
										if (value >= minimum && value <= maximum && !DoubleHelper.AreClose(excludedValues, value))
											values.Add(value);
									}
								}
								if (isLogarithmic)
									value = Math.Pow(interval, power++);
								else
									value = ++index * interval;
							} while (!(value > scaleMaximum));
						}
						break;
					}
			}

			return values;
		}

		/// <summary>
		/// Gets the distance along the containing scale bar that corresponds to the specified value.
		/// </summary>
		/// <param name="value">The value to base the distance calculation on.</param>
		protected double CalculateExtent(double value) {
			double lower = Minimum;
			double upper = Maximum;
			double scaleBarExtent = ScaleBarExtent;
			// A zero-width range would divide by zero, so the start of the bar (its end when
			// reversed) is returned.
			if (lower == upper) {
				if (this.IsReversed) {
					return scaleBarExtent;
				}
				return 0d;
			}

			// Values outside the scale are clamped, so the result stays within 0 and
			// ScaleBarExtent.
			if (value < lower) {
				value = lower;
			}
			else if (value > upper) {
				value = upper;
			}

			if (this.IsLogarithmic) {
				double logarithmicBase = LogarithmicBase;
				double result = 0d;
				// On a logarithmic scale a value of 0 maps to distance 0; with a lower bound of 0,
				// the distance is log(value)/log(upper) of the extent.
				if (value != 0d) {
					if (lower != 0d)
						result = scaleBarExtent * (Math.Log(value, logarithmicBase) - Math.Log(lower, logarithmicBase)) / (Math.Log(upper, logarithmicBase) - Math.Log(lower, logarithmicBase));
					else
						result = scaleBarExtent * Math.Log(value, logarithmicBase) / Math.Log(upper, logarithmicBase);
				}
				if (this.IsReversed)
					return scaleBarExtent - result;
				return result;
			}
			else {
				// Example: lower 0, upper 100, extent 200 gives ratio 2, so value 25 maps to 50,
				// or 150 when reversed.
				double ratio = scaleBarExtent / (upper - lower);
				if (this.IsReversed)
					return (upper - value) * ratio;
				return (value - lower) * ratio;
			}
		}

		/// <summary>
		/// Gets the orientation to draw this indicator.
		/// </summary>
		protected Orientation Orientation {
			get { return (Orientation)this.GetValue(LinearGauge.OrientationProperty); }
		}

		/// <summary>
		/// Gets the bar ascent of the scale this element is on.
		/// </summary>
		/// <remarks>The bar ascent is the offset from the parent indicator's major edge to the edge of the scale bar.</remarks>
		protected double ScaleBarAscent {
			get {
				Unit barAscent = LinearScale.GetBarAscent(this);
				if (this.Orientation == Orientation.Horizontal) {
					// Horizontal bars take the ascent from the element's height, vertical ones
					// from its width.
					return barAscent.GetPixels(this.ActualHeight);
				}
				else {
					return barAscent.GetPixels(this.ActualWidth);
				}
			}
		}

		/// <summary>
		/// Gets the portion of the gauge taken by the scale bar this element is on.
		/// </summary>
		protected double ScaleBarExtent {
			get {
				Unit barExtent = ScaleBase.GetBarExtent(this);
				if (this.Orientation == Orientation.Horizontal) {
					// Horizontal bars run along the width, vertical ones along the height.
					return barExtent.GetPixels(this.ActualWidth);
				}
				else {
					return barExtent.GetPixels(this.ActualHeight);
				}
			}
		}
	}
}
