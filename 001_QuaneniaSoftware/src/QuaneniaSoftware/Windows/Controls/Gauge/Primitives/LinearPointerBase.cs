using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using QuaneniaSoftware.Windows.Data;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>
	/// The base class to all linear pointers.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class LinearPointerBase : PointerBase {

		/// <summary>
		/// An animation for a dampening transition.
		/// </summary>
		private Storyboard du;

		/// <summary>
		/// Identifies the ValueExtent dependency property.
		/// </summary>
		protected static readonly DependencyProperty ValueExtentProperty = DependencyProperty.Register("ValueExtent", typeof(double), typeof(LinearPointerBase), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnValueExtentPropertyChanged)), new ValidateValueCallback(ValidationHelper.ValidateDoubleIsPositive));

		/// <summary>
		/// Initializes the <see cref="LinearPointerBase"/> class.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static LinearPointerBase() {
			TickSetBase.IsLogarithmicProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnIsLogarithmicPropertyChanged)));
			TickSetBase.IsReversedProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnIsReversedPropertyChanged)));
			TickSetBase.MaximumProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnMaximumPropertyChanged)));
			TickSetBase.MinimumProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnMinimumPropertyChanged)));

			PointerBase.ValueProperty.OverrideMetadata(typeof(LinearPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnValuePropertyChanged)));
		}

		/// <summary>
		/// Called when the IsLogarithmic dependency property has changed.
		/// </summary>
		/// <param name="sender">The <see cref="T:System.Windows.DependencyObject"/> the property was changed on.</param>
		/// <param name="e">The <see cref="T:System.Windows.DependencyPropertyChangedEventArgs"/> that contains the event data.</param>
		private static void OnIsLogarithmicPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			((LinearPointerBase)sender).UpdateValueExtent();
		}

		/// <summary>
		/// Called when the IsReversed dependency property has changed.
		/// </summary>
		/// <param name="sender">The <see cref="T:System.Windows.DependencyObject"/> the property was changed on.</param>
		/// <param name="e">The <see cref="T:System.Windows.DependencyPropertyChangedEventArgs"/> that contains the event data.</param>
		private static void OnIsReversedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			((LinearPointerBase)sender).UpdateValueExtent();
		}

		/// <summary>
		/// Called when the Maximum dependency property has changed.
		/// </summary>
		/// <param name="sender">The <see cref="T:System.Windows.DependencyObject"/> the property was changed on.</param>
		/// <param name="e">The <see cref="T:System.Windows.DependencyPropertyChangedEventArgs"/> that contains the event data.</param>
		private static void OnMaximumPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			((LinearPointerBase)sender).UpdateValueExtent();
		}

		/// <summary>
		/// Called when the Minimum dependency property has changed.
		/// </summary>
		/// <param name="sender">The <see cref="T:System.Windows.DependencyObject"/> the property was changed on.</param>
		/// <param name="e">The <see cref="T:System.Windows.DependencyPropertyChangedEventArgs"/> that contains the event data.</param>
		private static void OnMinimumPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			((LinearPointerBase)sender).UpdateValueExtent();
		}

		/// <summary>
		/// Called when the ValueExtent dependency property has changed.
		/// </summary>
		/// <param name="sender">The <see cref="T:System.Windows.DependencyObject"/> the property was changed on.</param>
		/// <param name="e">The <see cref="T:System.Windows.DependencyPropertyChangedEventArgs"/> that contains the event data.</param>
		private static void OnValueExtentPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			LinearPointerBase @this = ((LinearPointerBase)sender);
			@this.UpdateDisplayValue();
		}

		/// <summary>
		/// Called when the Value dependency property has changed.
		/// </summary>
		/// <param name="sender">The <see cref="T:System.Windows.DependencyObject"/> the property was changed on.</param>
		/// <param name="e">The <see cref="T:System.Windows.DependencyPropertyChangedEventArgs"/> that contains the event data.</param>
		private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			((LinearPointerBase)sender).UpdateValueExtent();
		}

		/// <summary>
		/// Calculates the value based on the specified point.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>The calculated value.</returns>
		protected override double CalculateValue(Point point) {
			if (Orientation == Orientation.Horizontal) {
				var offset = (ActualWidth / 2d) - (ScaleBarExtent / 2d);
				return this.CalculateValue(Math.Max(point.X - offset, 0));
			}
			else {
				var offset = (ActualHeight / 2d) + (ScaleBarExtent / 2d);
				return this.CalculateValue(Math.Max(offset - point.Y, 0));
			}
		}

		/// <summary>
		/// Calculates the value based on the specified extent.
		/// </summary>
		/// <param name="extent">The extent.</param>
		/// <returns>The calculated value.</returns>
		protected double CalculateValue(double extent) {
			double minimum = this.Minimum, maximum = this.Maximum, scaleExtent = this.ScaleBarExtent;
			if (minimum == maximum)
				return (this.IsReversed ? this.Maximum : this.Minimum);

			var isLogarithmic = this.IsLogarithmic;
			var logarithmicBase = this.LogarithmicBase;
			var graduation = (maximum - minimum) / scaleExtent;
			if (isLogarithmic) {
				if (minimum == 0) {
					// Logarithmic scales cannot have a minimum of 0, so special case using
					// the specified base to enter the correct offsets
					graduation = Math.Log(maximum, logarithmicBase) / scaleExtent;
				}
				else {
					graduation = (Math.Log(maximum, logarithmicBase) - Math.Log(minimum, logarithmicBase)) / scaleExtent;
					minimum = Math.Log(minimum, logarithmicBase);
				}
				maximum = Math.Log(maximum, logarithmicBase);
			}

			double returnValue;
			if (this.IsReversed)
				returnValue = ((scaleExtent - extent) * graduation) + minimum;
			else
				returnValue = (extent * graduation) + minimum;

			if (returnValue < minimum) returnValue = minimum;
			if (returnValue > maximum) returnValue = maximum;

			if (isLogarithmic)
				returnValue = Math.Pow(logarithmicBase, returnValue);
			return returnValue;
		}

		/// <summary>
		/// Calculates the extent from the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The extent.</returns>
		protected double CalculateExtent(double value) {
			var minimum = Minimum;
			var maximum = Maximum;
			var scaleExtent = ScaleBarExtent;

			if (minimum == maximum)
				return (IsReversed ? scaleExtent : 0d);

			if (value < minimum)
				value = minimum;
			else if (value > maximum)
				value = maximum;

			if (IsLogarithmic) {
				var logarithmicBase = LogarithmicBase;
				var graduation = 0d;
				if (value != 0) {
					if (minimum == 0) {
						graduation = scaleExtent * Math.Log(value, logarithmicBase) / Math.Log(maximum, logarithmicBase);
					}
					else {
						minimum = Math.Log(minimum, logarithmicBase);
						graduation = scaleExtent * (Math.Log(value, logarithmicBase) - minimum) / (Math.Log(maximum, logarithmicBase) - minimum);
					}
				}

				if (IsReversed) {
					var result = scaleExtent - graduation;
					return result;
				}
				else {
					var result = (graduation);
					return result;
				}
			}
			else {
				var graduation = scaleExtent / (maximum - minimum);

				if (IsReversed)
					return (maximum - value) * graduation;
				else
					return (value - minimum) * graduation;
			}
		}
		
		/// <summary>
		/// Occurs when the render size of this element changes.
		/// </summary>
		/// <param name="sizeInfo">Holds information about the element's old and new size.</param>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
			this.UpdateValueExtent();
			base.OnRenderSizeChanged(sizeInfo);
		}

		/// <summary>
		/// Gets the orientation.
		/// </summary>
		/// <value>The orientation.</value>
		protected Orientation Orientation {
			get { return (Orientation)this.GetValue(LinearGauge.OrientationProperty); }
		}

		/// <summary>
		/// Gets the ascent of the scale bar.
		/// </summary>
		/// <value>The ascent of the scale bar.</value>
		protected double ScaleBarAscent {
			get {
				var ascent = LinearScale.GetBarAscent(this);
				if (this.Orientation == Orientation.Horizontal)
					return ascent.GetPixels(this.ActualHeight);
				else
					return ascent.GetPixels(this.ActualWidth);
			}
		}

		/// <summary>
		/// Gets the extent of the scale bar.
		/// </summary>
		/// <value>The extent of the scale bar.</value>
		protected double ScaleBarExtent {
			get {
				var extent = ScaleBase.GetBarExtent(this);
				if (this.Orientation == Orientation.Horizontal)
					return extent.GetPixels(this.ActualWidth);
				else
					return extent.GetPixels(this.ActualHeight);
			}
		}

		/// <summary>
		/// Updates the display value.
		/// </summary>
		protected virtual void UpdateDisplayValue() {
			DisplayValue = CalculateValue(ValueExtent);
		}

		/// <summary>
		/// Updates the value extent.
		/// </summary>
		protected virtual void UpdateValueExtent() {
			if (this.du == null)
				this.du = new Storyboard();
			else
				this.du.Children.Clear();

			var oldValue = ValueExtent;
			var newValue = CalculateExtent(ThrottledValue);

			// Animate to target value extent
			if ((IsInitialized) && ((IsDraggingAnimated) || (!IsDragging))) {
				var animationMaxValue = (DampeningMaximumDuration.HasTimeSpan ? DampeningMaximumDuration.TimeSpan.TotalMilliseconds : 0);
				var animationMinValue = (DampeningMinimumDuration.HasTimeSpan ? DampeningMinimumDuration.TimeSpan.TotalMilliseconds : 0);
				if (animationMinValue > animationMaxValue)
					animationMinValue = animationMaxValue;

				var extent = this.ScaleBarExtent;
				if ((animationMaxValue != 0) && (extent != 0)) {
					// Calculate the correct duration to animate
					//  - Larger changes require a longer duration
					var calculatedDuration = animationMinValue + (((animationMaxValue - animationMinValue) * (Math.Abs(newValue - oldValue) / extent)));
					var fromD = new Duration(TimeSpan.FromMilliseconds(calculatedDuration));

					// Create and run the animation
					DoubleAnimation da = new DoubleAnimation(oldValue, newValue, fromD, FillBehavior.HoldEnd);
					Storyboard.SetTargetProperty(da, new PropertyPath(ValueExtentProperty));
					this.du.Children.Add(da);
				}
			}

			if (this.du.Children.Count > 0) {
				this.du.Begin(this, HandoffBehavior.SnapshotAndReplace, false);
			}
			else {
				this.BeginAnimation(ValueExtentProperty, null);
				ValueExtent = newValue;
			}
		}

		/// <summary>
		/// Gets or sets the extent of the value bar.
		/// </summary>
		/// <value>The value extent.</value>
		protected double ValueExtent {
			get { return (double)GetValue(ValueExtentProperty); }
			set { SetValue(ValueExtentProperty, value); }
		}
	}
}
