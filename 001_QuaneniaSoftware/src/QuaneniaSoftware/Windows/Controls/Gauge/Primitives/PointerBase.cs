using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers;
using QuaneniaSoftware.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {

	/// <summary>
	/// Serves as the base class for pointers: the value shown, the displayed value while the pointer moves towards
	/// it, the pointer's size and how long its move to a new value is dampened.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class PointerBase : GaugeScaleElement {

		private static readonly DependencyPropertyKey DisplayValuePropertyKey = DependencyProperty.RegisterReadOnly("DisplayValue", typeof(double), typeof(PointerBase), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>Identifies the read-only DisplayValue dependency property.</summary>
		public static readonly DependencyProperty DisplayValueProperty = DisplayValuePropertyKey.DependencyProperty;

		/// <summary>Identifies the Value dependency property.</summary>
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(PointerBase), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));

		/// <summary>Identifies the PointerAscent dependency property.</summary>
		public static readonly DependencyProperty PointerAscentProperty = DependencyProperty.Register("PointerAscent", typeof(Unit), typeof(PointerBase), new FrameworkPropertyMetadata(Unit.Pixel(10d), FrameworkPropertyMetadataOptions.AffectsRender), Unit.ValidateIsPositive);

		/// <summary>Identifies the PointerExtent dependency property.</summary>
		public static readonly DependencyProperty PointerExtentProperty = DependencyProperty.Register("PointerExtent", typeof(Unit), typeof(PointerBase), new FrameworkPropertyMetadata(Unit.Pixel(10d), FrameworkPropertyMetadataOptions.AffectsRender), Unit.ValidateIsPositive);

		/// <summary>Identifies the DampeningMaximumDuration dependency property.</summary>
		public static readonly DependencyProperty DampeningMaximumDurationProperty = DependencyProperty.Register("DampeningMaximumDuration", typeof(Duration), typeof(PointerBase), new FrameworkPropertyMetadata(new Duration(TimeSpan.Zero)), ValidationHelper.ValidateDurationIsPositiveTimeSpan);

		/// <summary>Identifies the DampeningMinimumDuration dependency property.</summary>
		public static readonly DependencyProperty DampeningMinimumDurationProperty = DependencyProperty.Register("DampeningMinimumDuration", typeof(Duration), typeof(PointerBase), new FrameworkPropertyMetadata(new Duration(TimeSpan.Zero)), ValidationHelper.ValidateDurationIsPositiveTimeSpan);

		/// <summary>Identifies the IsDraggingAnimated dependency property.</summary>
		public static readonly DependencyProperty IsDraggingAnimatedProperty = DependencyProperty.Register("IsDraggingAnimated", typeof(bool), typeof(PointerBase), new FrameworkPropertyMetadata(false));

		private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			PointerBase pointer = (PointerBase)d;
			PointerBaseAutomationPeer peer = UIElementAutomationPeer.FromElement(pointer) as PointerBaseAutomationPeer;
			if (peer != null)
				peer.RaiseValuePropertyChanged((double)e.OldValue, (double)e.NewValue);
		}

		/// <summary>Calculates the value at the specified point of the pointer.</summary>
		/// <param name="point">The point, relative to the pointer.</param>
		/// <returns>The value at <paramref name="point"/>.</returns>
		protected abstract double CalculateValue(Point point);

		/// <summary>Returns a <see cref="PointerBaseAutomationPeer"/>.</summary>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new PointerBaseAutomationPeer(this);
		}

		/// <summary>Gets or sets the longest time the pointer takes to move to a new value (across the whole scale).</summary>
		public Duration DampeningMaximumDuration {
			get { return (Duration)this.GetValue(DampeningMaximumDurationProperty); }
			set { this.SetValue(DampeningMaximumDurationProperty, value); }
		}

		/// <summary>Gets or sets the shortest time the pointer takes to move to a new value.</summary>
		public Duration DampeningMinimumDuration {
			get { return (Duration)this.GetValue(DampeningMinimumDurationProperty); }
			set { this.SetValue(DampeningMinimumDurationProperty, value); }
		}

		/// <summary>Gets the value the pointer shows at this moment, which follows <see cref="Value"/> as the pointer moves.</summary>
		public double DisplayValue {
			get { return (double)this.GetValue(DisplayValueProperty); }
			protected set { this.SetValue(DisplayValuePropertyKey, value); }
		}

		/// <summary>Gets whether the pointer is being dragged; pointers are not dragged by the user in this build.</summary>
		public bool IsDragging {
			get { return false; }
		}

		/// <summary>Gets or sets whether the pointer's move is dampened while it is dragged.</summary>
		public bool IsDraggingAnimated {
			get { return (bool)this.GetValue(IsDraggingAnimatedProperty); }
			set { this.SetValue(IsDraggingAnimatedProperty, value); }
		}

		/// <summary>Gets or sets the pointer's width across the scale.</summary>
		public Unit PointerAscent {
			get { return (Unit)this.GetValue(PointerAscentProperty); }
			set { this.SetValue(PointerAscentProperty, value); }
		}

		/// <summary>Gets or sets the pointer's length along the scale.</summary>
		public Unit PointerExtent {
			get { return (Unit)this.GetValue(PointerExtentProperty); }
			set { this.SetValue(PointerExtentProperty, value); }
		}

		/// <summary>Gets the value the pointer moves to: <see cref="Value"/>.</summary>
		protected double ThrottledValue {
			get { return this.Value; }
		}

		/// <summary>Gets or sets the value the pointer points at.</summary>
		public double Value {
			get { return (double)this.GetValue(ValueProperty); }
			set { this.SetValue(ValueProperty, value); }
		}
	}
}
