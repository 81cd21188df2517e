#define CODE_ANALYSIS

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware;
using QuaneniaSoftware.Windows;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>Contains the tick markers that divide a <see cref="QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularScaleBase" />.</summary>
	[DesignTimeVisible(false)]
	public abstract class CircularTickBase : TickBase {
		internal DoubleCollection CreateMajorTicks(double rangeMinimum, double rangeMaximum, DoubleCollection excludedValues, TickVisibility maximumVisibility, TickVisibility minimumVisibility) {
			return this.CreateTicks(this.MajorInterval, this.MajorIntervalType, rangeMinimum, rangeMaximum, excludedValues, maximumVisibility, minimumVisibility);
		}
		internal DoubleCollection CreateAllTicks(double rangeMinimum, double rangeMaximum, DoubleCollection excludedValues) {
			// Major ticks are built with both end ticks hidden, so the ends come only from the
			// minor pass.
			var majorValues = this.CreateMajorTicks(rangeMinimum, rangeMaximum, excludedValues, TickVisibility.Never, TickVisibility.Never);

			var result = this.CreateTicks(this.MinorInterval, this.MinorIntervalType, rangeMinimum, rangeMaximum, excludedValues, TickVisibility.Always, TickVisibility.Always);
			if (result == null)
				return majorValues;
			DoubleHelper.Merge(result, majorValues);

			return result;
		}
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private DoubleCollection CreateTicks(double interval, IntervalType intervalType, double rangeMinimum, double rangeMaximum, DoubleCollection excludedValues, TickVisibility maximumVisibility, TickVisibility minimumVisibility) {
			// Interval is empty?
			if (interval == 0d)
				return null;

			bool logarithmic = false;
			if ((intervalType == IntervalType.Logarithmic) || ((intervalType == IntervalType.Auto) && (this.IsLogarithmic))) {
				logarithmic = true;

				// A base of one never advances
				if (interval == 1d)
					return null;
			}

			if (double.IsNaN(interval)) {
				if (!logarithmic)
					return null;
				// A NaN interval means "use the scale's own base" for logarithmic stepping. For
				// example, base 10 steps by powers of 10.
				interval = this.LogarithmicBase;
			}

			var intervalOrigin = this.IntervalOrigin;
			var maximum = this.Maximum;
			var minimum = this.Minimum;
			// On a full circle the minimum and maximum fall on the same angle. The minimum is
			// therefore left out so the two end ticks do not overlap.
			var isFullCircle = (AlgorithmHelper.AdjustAngle(this.SweepAngle) == 0d);

			// An open range is unbounded
			if (double.IsNaN(rangeMinimum))
				rangeMinimum = double.NegativeInfinity;
			if (double.IsNaN(rangeMaximum))
				rangeMaximum = double.PositiveInfinity;
			// Reversed range bounds are swapped so AddValue can test them as an ordinary closed
			// interval.
			if (rangeMinimum > rangeMaximum) {
				var x = rangeMinimum;
				rangeMinimum = rangeMaximum;
				rangeMaximum = x;
			}

			// Excluded end values hide the end ticks
			if (excludedValues != null) {
				if ((maximumVisibility != TickVisibility.Never) && (excludedValues.Contains(maximum)))
					maximumVisibility = TickVisibility.Never;
				if ((minimumVisibility != TickVisibility.Never) && (excludedValues.Contains(minimum)))
					minimumVisibility = TickVisibility.Never;
			}

			var result = new DoubleCollection();
			int power = 0;
			int counter;
			double valueCheck;

			switch (intervalOrigin) {
				case IntervalOrigin.Minimum:

					if (maximumVisibility == TickVisibility.Always)
						result.Add(maximum);
					if ((minimumVisibility != TickVisibility.Never) && (!isFullCircle))
						result.Add(minimum);

					valueCheck = minimum;
					if (logarithmic)
						valueCheck += Math.Pow(interval, power++);

					counter = 0;
					do {
						// The ends are added up front, so the loop only adds interior values. The
						// exception is an end that is reached on an interval step under
						// OnInterval.
						if (((valueCheck > minimum) && (valueCheck < maximum))
							|| ((maximumVisibility == TickVisibility.OnInterval) && (DoubleHelper.AlmostEquals(valueCheck, maximum))))
							AddValue(result, valueCheck, rangeMinimum, rangeMaximum, excludedValues);

						if (logarithmic)
							valueCheck = minimum + Math.Pow(interval, power++);
						else
							valueCheck = minimum + (++counter) * interval;
					} while (valueCheck <= maximum);

					break;

				case IntervalOrigin.Maximum:

					if (maximumVisibility != TickVisibility.Never)
						result.Add(maximum);
					if ((minimumVisibility == TickVisibility.Always) && (!isFullCircle))
						result.Add(minimum);

					valueCheck = maximum;
					if (logarithmic)
						valueCheck -= Math.Pow(interval, power++);

					counter = 0;
					do {
						if (((valueCheck > minimum) && (valueCheck < maximum))
							|| ((minimumVisibility == TickVisibility.OnInterval) && (DoubleHelper.AlmostEquals(valueCheck, minimum)) && (!isFullCircle)))
							AddValue(result, valueCheck, rangeMinimum, rangeMaximum, excludedValues);

						if (logarithmic)
							valueCheck = maximum - Math.Pow(interval, power++);
						else
							valueCheck = maximum - (++counter) * interval;
					} while (valueCheck >= minimum);

					break;

				case IntervalOrigin.Zero:

					if (maximumVisibility == TickVisibility.Always)
						result.Add(maximum);
					if ((minimumVisibility == TickVisibility.Always) && (!isFullCircle))
						result.Add(minimum);

					// Values from zero downwards
					counter = 0;
					// The downward pass starts at zero itself, so zero is emitted here once when
					// it lies inside the scale.
					valueCheck = 0d;
					if (minimum <= 0d) {
						do {
							if (((valueCheck > minimum) && (valueCheck < maximum))
								|| ((maximumVisibility == TickVisibility.OnInterval) && (DoubleHelper.AlmostEquals(valueCheck, maximum)))
								|| ((minimumVisibility == TickVisibility.OnInterval) && (DoubleHelper.AlmostEquals(valueCheck, minimum)) && (!isFullCircle)))
								AddValue(result, valueCheck, rangeMinimum, rangeMaximum, excludedValues);

							if (logarithmic)
								valueCheck = -Math.Pow(interval, power++);
							else
								valueCheck = -((++counter) * interval);
						} while (valueCheck >= minimum);
					}

					// Values from zero upwards
					if (maximum > 0d) {
						valueCheck = 0d;
						// Power and counter are reset because the downward pass has already
						// advanced them.
						power = 0;
						counter = 0;
						do {
							// Zero was already handled by the downward pass, so it is skipped here
							// to avoid adding it twice.
							if (valueCheck != 0d) {
								if (((valueCheck > minimum) && (valueCheck < maximum))
									|| ((maximumVisibility == TickVisibility.OnInterval) && (DoubleHelper.AlmostEquals(valueCheck, maximum)))
									|| ((minimumVisibility == TickVisibility.OnInterval) && (DoubleHelper.AlmostEquals(valueCheck, minimum))))
									AddValue(result, valueCheck, rangeMinimum, rangeMaximum, excludedValues);
							}

							if (logarithmic)
								valueCheck = Math.Pow(interval, power++);
							else
								valueCheck = (++counter) * interval;
						} while (valueCheck <= maximum);
					}

					break;
			}// switch (intervalOrigin)

			return result;
		}

		private static void AddValue(DoubleCollection result, double value, double rangeMinimum, double rangeMaximum, DoubleCollection excludedValues) {
			// Values are filtered last, so range limits and excluded values never change where the
			// stepping lands, only which steps are kept.
			if ((value >= rangeMinimum) && (value <= rangeMaximum) && (!DoubleHelper.Contains(excludedValues, value)))
				result.Add(value);
		}

		/// <summary>
		/// Returns the angle (in degrees) that corresponds to the given value.
		/// </summary>
		/// <param name="value">The value on the scale.</param>
		/// <returns>
		/// An angle that corresponds to the given value.
		/// </returns>
		protected double CalculateAngle(double value) {
			var min = Minimum;
			var max = Maximum;
			var startAngle = StartAngle;
			var sweepAngle = SweepAngle;

			// A zero-width scale would divide by zero below, so every value maps to the starting
			// end of the arc.
			if (min == max) {
				if (IsReversed)
					return AlgorithmHelper.AdjustAngle(startAngle + sweepAngle);
				else
					return AlgorithmHelper.AdjustAngle(startAngle);
			}

			// Keep the value on the scale
			if (value < min)
				value = min;
			else if (value > max)
				value = max;

			if (IsLogarithmic) {
				var logarithmicBase = LogarithmicBase;
				double sweep = 0d;
				// A value of zero has no logarithm, so it maps to the start of the sweep.
				if (value != 0d) {
					// With a zero minimum, log(min) is negative infinity, so the value is measured
					// against log(max) alone. This treats 1 as the start of the sweep. For
					// example, base 10, max 100 and value 10 give half the sweep.
					if (min == 0d)
						sweep = sweepAngle * Math.Log(value, logarithmicBase) / Math.Log(max, logarithmicBase);
					else
						sweep = sweepAngle * (Math.Log(value, logarithmicBase) - Math.Log(min, logarithmicBase)) / (Math.Log(max, logarithmicBase) - Math.Log(min, logarithmicBase));
				}

				if (IsReversed)
					return AlgorithmHelper.AdjustAngle(startAngle + sweepAngle - sweep);
				else
					return AlgorithmHelper.AdjustAngle(startAngle + sweep);
			}

			// Degrees per scale unit. For example, min 0, max 100, start 135 and sweep 270 make
			// value 50 map to 135 + 50 × 2.7 = 270.
			var ratio = sweepAngle / (max - min);
			if (IsReversed)
				return AlgorithmHelper.AdjustAngle(startAngle + (max - value) * ratio);
			else
				return AlgorithmHelper.AdjustAngle(startAngle + (value - min) * ratio);
		}
		/// <summary>
		/// Gets the radius of the associated <see cref="QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CircularScaleBase" />.
		/// </summary>
		/// <value>The radius.</value>
		/// <remarks>
		///    <b><u>Architecture Note:</u></b><br />
		///    CircularTickBase instances behave independently from the CircularScaleBase they are attached to.  This allows the
		///    CircularTickBase instances to be shared by multiple CircularScalebases.  As a consequence, CircularTickBase don't 
		///    look up the tree to find the attached CircularScaleBase to query these values from.  Rather any one or all of can
		///    be set directly on CircularTickBase to override the defaults of the CircularScale.  
		/// </remarks>
		protected double Radius {
			// A relative radius unit is resolved against half the smaller of the actual width and
			// height, so the dial always fits the shorter side.
			get {
				// Get the actual radius using Width or Height whichever is shortest
				var minSize = Math.Min(this.ActualWidth / 2d, this.ActualHeight / 2d);

				// Return the radius in pixels
				return ((Unit)this.GetValue(CircularScale.RadiusProperty)).GetPixels(minSize);
			}
		}
		/// <summary>Gets the scale bar extent in pixels.</summary>
		/// <value>The scale bar extent in pixels.</value>
		/// <remarks>
		///    <b><u>Architecture Note:</u></b><br />
		///    CircularTickBase instances behave independently from the CircularScaleBase they are attached to.  This allows the
		///    CircularTickBase instances to be shared by multiple CircularScalebases.  As a consequence, CircularTickBase don't 
		///    look up the tree to find the attached CircularScaleBase to query these values from.  Rather any one or all of can
		///    be set directly on CircularTickBase to override the defaults of the CircularScale.  
		/// </remarks>
		protected double ScaleBarExtent {
			// The bar extent unit is resolved against the pixel radius, so a relative extent
			// scales with the dial.
			get { return ScaleBase.GetBarExtent(this).GetPixels(Radius); }
		}
		/// <summary>
		/// Gets the bar start angle.
		/// </summary>
		/// <value>The bar start angle.</value>
		/// <remarks>
		/// <b><u>Architecture Note:</u></b><br /> 
		///    CircularTickBase instances behave independent of CircularScaleBase they are attached to.  This allows the
		///    CircularTickBase instances to be shared by multiple CircularScalebases.  As a consequence, CircularTickBase don't 
		///    look up the tree to find the attached CircularScaleBase to query these values from.  Rather any one or all of can
		///    be set directly on CircularTickBase to override the defaults of the CircularScale.
		/// </remarks>
		protected double StartAngle {
			// These are read from this element rather than from a scale, so the values in effect
			// are whatever was set on or inherited by the tick element.
			get { return (double)GetValue(CircularScale.StartAngleProperty); }
		}
		/// <summary>
		/// Gets the bar sweep angle.
		/// </summary>
		/// <value>The bar sweep angle.</value>
		/// <remarks>
		/// <b><u>Architecture Note:</u></b><br /> 
		///    CircularTickBase instances behave independent of CircularScaleBase they are attached to.  This allows the
		///    CircularTickBase instances to be shared by multiple CircularScalebases.  As a consequence, CircularTickBase don't 
		///    look up the tree to find the attached CircularScaleBase to query these values from.  Rather any one or all of can
		///    be set directly on CircularTickBase to override the defaults of the CircularScale.
		/// </remarks>
		protected double SweepAngle {
			get { return (double)GetValue(CircularScale.SweepAngleProperty); }
		}
	}
}
