namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using QuaneniaSoftware.Windows;

	/// <summary>Represents the base class from which all circular pointers derive.</summary>
	[DesignTimeVisible(false)]
	public abstract class CircularPointerBase : PointerBase {
	
		// The ValueAngle dependency property
		/// <summary>Identifies the <see cref="ValueAngle"/> dependency property.</summary>
		protected static readonly DependencyProperty ValueAngleProperty = DependencyProperty.Register("ValueAngle", typeof(double), typeof(CircularPointerBase), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnDisplayValueChanged), new CoerceValueCallback(CoerceValueAngleProperty)));
	
		// The PointerDirection dependency property
		/// <summary>Identifies the <see cref="PointerDirection"/> dependency property.</summary>
		public static readonly DependencyProperty PointerDirectionProperty = DependencyProperty.Register("PointerDirection", typeof(CircularPointerDirection), typeof(CircularPointerBase), new FrameworkPropertyMetadata(CircularPointerDirection.Normal, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>Initializes static members of the <see cref="CircularPointerBase"/> class. This is a static constructor.</summary>
		/// <remarks>To reduce execution cost, make sure that the type does not specify a static (Shared in Visual Basic) constructor. There are three cases in which the Visual Basic or C# compiler creates a static constructor. These should be avoided. For more information, see <see href="FxDesign11.ovkproj/html/2dcae5ce-8350-4c66-8f4f-bbdff4ac0a9b.htm" cat="Reference"/> and <see href="C9.ovkproj/html/82ab3823-4a30-4d1d-87c0-0bcaffbc09f2.htm" cat="Reference"/>.</remarks>
		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static CircularPointerBase() {
			TickSetBase.IsLogarithmicProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnCalculationNeedingPropertyChanged)));
			TickSetBase.IsReversedProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnCalculationNeedingPropertyChanged)));
			TickSetBase.MaximumProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnCalculationNeedingPropertyChanged)));
			TickSetBase.MinimumProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnCalculationNeedingPropertyChanged)));
			CircularScale.StartAngleProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnCalculationNeedingPropertyChanged)));
			CircularScale.SweepAngleProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnCalculationNeedingPropertyChanged)));

			PointerBase.ValueProperty.OverrideMetadata(typeof(CircularPointerBase), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnValueChanged)));
		}
	
		#region PointerDirection Property
	
		/// <summary>Gets or sets the gauge pointer rotation direction.</summary>
		/// <value>The gauge pointer rotation direction. The default value is <see cref="CircularPointerDirection.Normal"/>.</value>
		public CircularPointerDirection PointerDirection {
			get { return (CircularPointerDirection)GetValue(PointerDirectionProperty); }
			set { SetValue(PointerDirectionProperty, value); }
		}

		#endregion		
		
		/// <summary>Calculates the angle at which the specified value places the pointer.</summary>
		/// <param name="value">The value to calculate the angle from.</param>
		/// <returns>The angle of the specified value.</returns>
		protected double CalculateAngle(double value) {
			double minimum = this.Minimum;
			double maximum = this.Maximum;
			double sweepAngle = this.SweepAngle;
			
			if (minimum == maximum) {
				if (this.IsReversed)
					return AlgorithmHelper.NormalizeAngle(sweepAngle);
				else
					return 0d;
			}
			
			// Clamp range
			if (value < minimum)
				value = minimum;
			else if (value > maximum)
				value = maximum;
		
			double pointerValueAngle;
			
			// Logarithmic Scale
			if (this.IsLogarithmic) {
				double logarithmicBase = this.LogarithmicBase;
				pointerValueAngle = 0d;
				if (value != 0) {
					if (minimum == 0)
						pointerValueAngle = sweepAngle * Math.Log(value, logarithmicBase) / Math.Log(maximum, logarithmicBase);
					else
						pointerValueAngle = sweepAngle * (Math.Log(value, logarithmicBase) - Math.Log(minimum, logarithmicBase)) / (Math.Log(maximum, logarithmicBase) - Math.Log(minimum, logarithmicBase));
				}
			}
			
			// Linear Scale
			else {
				double unitAngle = sweepAngle / (maximum - minimum);
				if (this.IsReversed)
					return (maximum - value) * unitAngle;
				else
					return (value - minimum) * unitAngle;
			}
			
			if (this.IsReversed)
				return sweepAngle - pointerValueAngle;
			else
				return  pointerValueAngle;
		}
		
		/// <summary>Calculates the value at the specified point according to the <see cref="PointerBase.VASDirection"/> property.</summary>
		/// <param name="point">The <see cref="Point"/> used to calculate the value.</param>
		/// <returns>The calculated value.</returns>
		protected override double CalculateValue(Point point) {
		
			// Get angle
			Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			double angle = AlgorithmHelper.GetAngle(center, point);
		
			// Get value for angle
			return this.CalculateValue(angle);
		}
		
		/// <summary>Calculates the value at the specified angle according to the <see cref="PointerBase.VASDirection"/> property.</summary>
		/// <param name="angle">The angle to calculate the value from.</param>
		/// <returns>The calculated value.</returns>
		protected double CalculateValue(double angle) {
			double minimum = this.Minimum;
			double maximum = this.Maximum;
			double startAngle = this.StartAngle;
			double sweepAngle = this.SweepAngle;
			double value;		// Initial value

			if (minimum == maximum)
				return minimum;

			// Calculate angle offset
			double offsetAngle;
			if (angle == startAngle) {
				if (this.IsReversed)
					return maximum;
				else
					return minimum;
			}
			else if (angle == AlgorithmHelper.NormalizeAngle(startAngle + sweepAngle)) {
				if (this.IsReversed)
					return minimum;
				else
					return maximum;
			}
			else
				offsetAngle = AlgorithmHelper.GetAngle(startAngle, angle);
		
			// Snap angles outside of the sweep to the nearest end of the scale
			if (offsetAngle > sweepAngle) {
				if (offsetAngle - sweepAngle <= (360 - sweepAngle) / 2) {
					if (this.IsReversed)
						return minimum;
					else
						return maximum;
				}
				else {
					if (this.IsReversed)
						return maximum;
					else
						return minimum;
				}
			}
			
			// Logarithmic Scale
			if (this.IsLogarithmic) {
				double logarithmicBase = this.LogarithmicBase;

				// Set effective minimum
				if (minimum < 1)
					minimum = 1;

				value = offsetAngle * (Math.Log(maximum, logarithmicBase) - Math.Log(minimum, logarithmicBase)) / sweepAngle;

				// Reverse value
				if (this.IsReversed)
					value = Math.Log(maximum, logarithmicBase) - value;
				else
					value = Math.Log(minimum, logarithmicBase) + value;

				// Convert to base value
				value = Math.Pow(logarithmicBase, value);
			}
			
			// Linear Scale
			else {
				double unitSweepValue = (maximum - minimum) / sweepAngle;
				
				// Reverse value
				if (this.IsReversed)
					value = maximum - (offsetAngle * unitSweepValue);
				else
					value = (offsetAngle * unitSweepValue) + minimum;
			}

			// Clamp range
			if (value < minimum)
				value = minimum;
			else if (value > maximum)
				value = maximum;

			return value;
		}
		
		/// <summary>Gets the radius of the gauge scale.</summary>
		/// <value>The radius of the gauge scale.</value>
		protected double Radius {
			get { return ((Unit)GetValue(CircularScale.RadiusProperty)).GetPixels(Math.Min(this.ActualWidth / 2, this.ActualHeight / 2)); }
		}
		
		/// <summary>Gets the scale bar extent.</summary>
		/// <value>The scale bar extent.</value>
		protected double ScaleBarExtent {
			get { return ScaleBase.GetBarExtent(this).GetPixels(this.Radius); }
		}
		
		/// <summary>Gets the gauge scale start angle.</summary>
		/// <value>The gauge scale start angle.</value>
		protected double StartAngle {
			get { return (double)GetValue(CircularScale.StartAngleProperty); }
		}
		
		/// <summary>Gets the gauge scale sweep angle.</summary>
		/// <value>The gauge scale sweep angle.</value>
		protected double SweepAngle {
			get { return (double)GetValue(CircularScale.SweepAngleProperty); }
		}

		#region ValueAngle Property
		
		/// <summary>Gets or sets the value angles.</summary>
		/// <value>The value angle.</value>
		protected double ValueAngle {
			get { return (double)GetValue(ValueAngleProperty); }
			set { SetValue(ValueAngleProperty, value); }
		}
		
		#endregion	
	
		#region Event Handling
	
		private static object CoerceValueAngleProperty(DependencyObject d, object value) {
		
			// Coerce unreasonable values
			//
			double angle = (double)value;
			if (double.IsNaN(angle) || double.IsInfinity(angle))
				return 0d;
			while (angle > 360)
				angle -= 360;
			while (angle < 0)
				angle += 360;
			
			return angle;
		}

		private static void OnCalculationNeedingPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			CircularPointerBase owner = (CircularPointerBase)sender;
			owner.UpdateValueAngle();
		}
		
		private static void OnDisplayValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			CircularPointerBase owner = (CircularPointerBase)sender;
			owner.UpdateDisplayValue();
		}
		
		private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			CircularPointerBase owner = (CircularPointerBase)sender;
			owner.UpdateValueAngle();
		}

		#endregion

		#region Storyboards
		
		private Storyboard valueAngleStoryboard;
		
		#endregion
		
		/// <summary>Updates the <see cref="PointerBase.DisplayValue"/> property.</summary>
		protected virtual void UpdateDisplayValue() {
			this.DisplayValue = this.CalculateValue(this.StartAngle + this.ValueAngle);
		}
		
		/// <summary>Updates the <see cref="ValueAngle"/> property.</summary>
		protected virtual void UpdateValueAngle() {
		
			// Create storyboard
			if (this.valueAngleStoryboard == null)
				this.valueAngleStoryboard = new Storyboard();
			else
				this.valueAngleStoryboard.Children.Clear();
		
			double fromAngle = this.ValueAngle;
			double toAngle = this.CalculateAngle(this.ThrottledValue);
	
			// Animated values
			//
			if (
				(this.IsInitialized) &&
				((!this.IsDragging) || (this.IsDraggingAnimated))
			) {
				Duration dampeningDuration;
	
				// Dampening duration
				dampeningDuration = this.DampeningMaximumDuration;
				double maximumDurationMilliseconds;
				if (dampeningDuration.HasTimeSpan)
					maximumDurationMilliseconds = dampeningDuration.TimeSpan.TotalMilliseconds;
				else
					maximumDurationMilliseconds = 0;
		
				dampeningDuration = this.DampeningMinimumDuration;
				double minimumDurationMilliseconds;
				if (dampeningDuration.HasTimeSpan)
					minimumDurationMilliseconds = dampeningDuration.TimeSpan.TotalMilliseconds;
				else
					minimumDurationMilliseconds = 0;

				if (minimumDurationMilliseconds > maximumDurationMilliseconds)
					minimumDurationMilliseconds = maximumDurationMilliseconds;
	
				double sweepAngle = this.SweepAngle;

				if ((maximumDurationMilliseconds != 0) && (sweepAngle != 0)) {

					// Adjust angles to ensure continuity around a full circle
					if (sweepAngle == 360) {
						switch (this.PointerDirection) {
							case (CircularPointerDirection.Clockwise): {
								if (toAngle < fromAngle)
									toAngle += 360;
								break;
							}
							case (CircularPointerDirection.CounterClockwise): {
								if (fromAngle < toAngle)
									toAngle -= 360;
								break;
							}
							case (CircularPointerDirection.ShortestDistance): {
								if (Math.Abs(fromAngle - toAngle) > Math.Abs(fromAngle - (toAngle + 360)))
									toAngle += 360;
								else if (Math.Abs(fromAngle - toAngle) > Math.Abs(fromAngle - (toAngle - 360)))
									toAngle -= 360;
								break;
							}
						}
					}
		
					// Calculate duration based on travel amount
					double durationMilliseconds = minimumDurationMilliseconds + ((maximumDurationMilliseconds - minimumDurationMilliseconds) * (Math.Abs(toAngle - fromAngle) / sweepAngle));
					Duration duration = new Duration(TimeSpan.FromMilliseconds(durationMilliseconds));
		
					// Create animation
					DoubleAnimation doubleAnimation = new DoubleAnimation(fromAngle, toAngle, duration, FillBehavior.HoldEnd);
					Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(ValueAngleProperty));
	
					this.valueAngleStoryboard.Children.Add(doubleAnimation);
				}
			}
			
			if (this.valueAngleStoryboard.Children.Count != 0) {
				// Begin animation
				this.valueAngleStoryboard.Begin(this, HandoffBehavior.SnapshotAndReplace, false);
			}
			
			// Direct values
			//
			else {
				// Ensure storyboard is halted
				this.BeginAnimation(ValueAngleProperty, null);
				this.ValueAngle = toAngle;
			}
		}
	}
}
