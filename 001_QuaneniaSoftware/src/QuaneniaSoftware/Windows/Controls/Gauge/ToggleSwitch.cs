using System;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Gauge;
using QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{

	/// <summary>
	/// Represents a radio button style check box.
	/// </summary>
	public class ToggleSwitch : CircularGaugeBase
	{
		#region Private Members

		private Storyboard doblueToggle;

		#endregion

		#region Static Members

		/// <summary>
		/// Identifies the Checked routed event.
		/// </summary>
		public static readonly RoutedEvent CheckedEvent;

		/// <summary>
		/// Identifies the Indeterminate routed event.
		/// </summary>
		public static readonly RoutedEvent IndeterminateEvent;

		/// <summary>
		/// Identifies the Unchecked routed event.
		/// </summary>
		public static readonly RoutedEvent UncheckedEvent;

		/// <summary>
		/// Identifies the BallBrush dependency property.
		/// </summary>
		public static readonly DependencyProperty BallBrushProperty;

		/// <summary>
		/// Identifies the BaseAccentBrush dependency property.
		/// </summary>
		public static readonly DependencyProperty BaseAccentBrushProperty;

		/// <summary>
		/// Identifies the BaseBackground dependency property.
		/// </summary>
		public static readonly DependencyProperty BaseBackgroundProperty;

		/// <summary>
		/// Identifies the FocusBrush dependency property.
		/// </summary>
		public static readonly DependencyProperty FocusBrushProperty;
		
		/// <summary>
		/// Identifies the FocusExtent dependency property.
		/// </summary>
		public static readonly DependencyProperty FocusExtentProperty;

		/// <summary>
		/// Identifies the IsChecked dependency property.
		/// </summary>
		public static readonly DependencyProperty IsCheckedProperty;

		/// <summary>
		/// Identifies the IsSwitchEffectEnabled dependency property.
		/// </summary>
		public static readonly DependencyProperty IsSwitchEffectEnabledProperty;

		/// <summary>
		/// Identifies the IsThreeState dependency property.
		/// </summary>
		public static readonly DependencyProperty IsThreeStateProperty;

		/// <summary>
		/// Identifies the RenderedFocused dependency property.
		/// </summary>
		protected static readonly DependencyProperty RenderedFocusedProperty;

		/// <summary>
		/// Identifies the ShaftBrush dependency property.
		/// </summary>
		public static readonly DependencyProperty ShaftBrushProperty;

		/// <summary>
		/// Identifies the SwitchInterval dependency property.
		/// </summary>
		public static readonly DependencyProperty SwitchIntervalProperty;

		/// <summary>
		/// Identifies the SwitchOffset dependency property.
		/// </summary>
		protected static readonly DependencyProperty SwitchOffsetProperty;

		/// <summary>
		/// Identifies the SwitchRadiusRatio dependency property.
		/// </summary>
		public static readonly DependencyProperty SwitchRadiusRatioProperty;

		/// <summary>
		/// Identifies the SwitchType dependency property.
		/// </summary>
		public static readonly DependencyProperty SwitchTypeProperty;

		/// <summary>
		/// Identifies the TipBrush dependency property.
		/// </summary>
		public static readonly DependencyProperty TipBrushProperty;
		
		#endregion

		#region Static Constructor

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static ToggleSwitch() {
			CheckedEvent   = ToggleButton.CheckedEvent.AddOwner(typeof(ToggleSwitch));
			IndeterminateEvent = ToggleButton.IndeterminateEvent.AddOwner(typeof(ToggleSwitch));
			UncheckedEvent = ToggleButton.UncheckedEvent.AddOwner(typeof(ToggleSwitch));

			BallBrushProperty = DependencyProperty.Register(
				"BallBrush",
				typeof(Brush),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					Brushes.DarkGray, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);

			BaseAccentBrushProperty = DependencyProperty.Register(
				"BaseAccentBrush",
				typeof(Brush),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					Brushes.Black, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);

			BaseBackgroundProperty = DependencyProperty.Register(
				"BaseBackground",
				typeof(Brush),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					Brushes.DarkGray, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);
			
			FocusBrushProperty = DependencyProperty.Register(
				"FocusBrush",
				typeof(Brush),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					Brushes.DarkGoldenrod, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);

			FocusExtentProperty = DependencyProperty.Register(
				"FocusExtent",
				typeof(Unit),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					Unit.Percentage(3),
					FrameworkPropertyMetadataOptions.AffectsRender
				),
				Unit.ValidateIsPositive
			);

			IsCheckedProperty = ToggleButton.IsCheckedProperty.AddOwner(
				typeof(ToggleSwitch), 
				new FrameworkPropertyMetadata(
					false, // IsChecked default value is false
					new PropertyChangedCallback(OnInvalidateToggleState)
				)
			);

			IsSwitchEffectEnabledProperty = DependencyProperty.Register(
				"IsSwitchEffectEnabled",
				typeof(bool),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					true, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);
			
			IsThreeStateProperty = ToggleButton.IsThreeStateProperty.AddOwner(
				typeof(ToggleSwitch), 
				new FrameworkPropertyMetadata(
					false // IsThreeState default value is false
				)
			);

			RenderedFocusedProperty = DependencyProperty.Register(
				"RenderedFocused",
				typeof(bool),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					false, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);

			ShaftBrushProperty = DependencyProperty.Register(
				"ShaftBrush",
				typeof(Brush),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					Brushes.Gray, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);

			SwitchIntervalProperty = DependencyProperty.Register(
				"SwitchInterval",
				typeof(Duration),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					new Duration(TimeSpan.FromMilliseconds(250)),
					FrameworkPropertyMetadataOptions.AffectsRender
				),
				ValidationHelper.ValidateDurationIsPositiveTimeSpan
			);

			SwitchOffsetProperty = DependencyProperty.Register(
				"SwitchOffset",
				typeof(double),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					0.0,
					FrameworkPropertyMetadataOptions.AffectsRender
				),
				new ValidateValueCallback(ValidateSwitchOffset)
			);

			SwitchRadiusRatioProperty = DependencyProperty.Register(
				"SwitchRadiusRatio",
				typeof(double),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					0.75,
					FrameworkPropertyMetadataOptions.AffectsRender
				),
				new ValidateValueCallback(ValidateSwitchRadiusRatio)
			);

			SwitchTypeProperty = DependencyProperty.Register(
				"SwitchType",
				typeof(ToggleSwitchType),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					ToggleSwitchType.Circular,
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);

			TipBrushProperty = DependencyProperty.Register(
				"TipBrush",
				typeof(Brush),
				typeof(ToggleSwitch),
				new FrameworkPropertyMetadata(
					Brushes.Gray, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);
			
			// Override background type metadata
			CircularGaugeBase.BackgroundTypeProperty.OverrideMetadata(
				typeof(ToggleSwitch), 
				new FrameworkPropertyMetadata(
					CircularBackgroundType.None, 
					FrameworkPropertyMetadataOptions.AffectsRender
				)
			);
		}

		#endregion

		#region Constructors

		/// <overloads>Creates a new instance of the <see cref="ToggleSwitch"/> class.</overloads>
		/// <summary>
		/// Creates a new instance of the <see cref="ToggleSwitch"/> class.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public ToggleSwitch() {
			// Setup RenderedFocused binding
			{
				MultiBinding binding = new MultiBinding();
				binding.Converter = new BooleanOrConverter();
				binding.Bindings.Add(new Binding("IsFocused"){ Source = this });
				binding.Bindings.Add(new Binding("IsKeyboardFocused"){ Source = this });
				SetBinding(ToggleSwitch.RenderedFocusedProperty, binding);
			}
			
			UpdateSwitchOffset();
		}

		#endregion

		#region Event Handlers

		private static void OnInvalidateToggleState(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			ToggleSwitch toggleSwitch = d as ToggleSwitch;

			if (toggleSwitch != null) {
				toggleSwitch.UpdateSwitchOffset();
				
				// Dispatch event to UI Automation
				bool? oldValue = (bool?)e.OldValue;
				bool? newValue = (bool?)e.NewValue;
				ToggleSwitchAutomationPeer peer = UIElementAutomationPeer.FromElement(toggleSwitch) as ToggleSwitchAutomationPeer;
				if (peer != null)
					peer.RaiseToggleStatePropertyChangedEvent(oldValue, newValue);

				if (newValue == true) {
					// For IsChecked == true
					toggleSwitch.OnChecked(new RoutedEventArgs(CheckedEvent));
				}
				else if (newValue == false) {
					// For IsChecked == false
					toggleSwitch.OnUnchecked(new RoutedEventArgs(UncheckedEvent));
				}
				else {
					// For intermediate state
					toggleSwitch.OnIndeterminate(new RoutedEventArgs(IndeterminateEvent));
				}
			}
		}

		#endregion

		#region Public Properties
		
		/// <summary>
		/// Gets or sets the brush used to color the ball.
		/// </summary>
		/// <value>A <see cref="Brush"/>.</value>
		public Brush BallBrush {
			get { return (Brush)GetValue(BallBrushProperty); }
			set { SetValue(BallBrushProperty, value); }
		}

		/// <summary>
		/// Gets or sets the brush used to color the accent areas.
		/// </summary>
		/// <value>A <see cref="Brush"/>.</value>
		public Brush BaseAccentBrush {
			get { return (Brush)GetValue(BaseAccentBrushProperty); }
			set { SetValue(BaseAccentBrushProperty, value); }
		}

		/// <summary>
		/// Gets or sets the brush used to color the base area.
		/// </summary>
		/// <value>A <see cref="Brush"/>.</value>
		public Brush BaseBackground {
			get { return (Brush)GetValue(BaseBackgroundProperty); }
			set { SetValue(BaseBackgroundProperty, value); }
		}

		/// <summary>
		/// Gets or sets the brush used to color when the control has the input focus.
		/// </summary>
		/// <value>A <see cref="Brush"/>.</value>
		public Brush FocusBrush {
			get { return (Brush)GetValue(FocusBrushProperty); }
			set { SetValue(FocusBrushProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets the thickness of the focus outline drawn around the base.
		/// </summary>
		/// <value>A <see cref="Unit"/>.</value>
		public Unit FocusExtent {
			get { return (Unit)GetValue(FocusExtentProperty); }
			set { SetValue(FocusExtentProperty, value); }
		}

		/// <summary>
		/// Gets or sets the ToggleState of the button.
		/// </summary>
		/// <value>
		/// An object value that specifies the state when a <see cref="ToggleSwitch"/> raises the 
		/// <see cref="ToggleSwitch.Checked"/>, <see cref="ToggleSwitch.Indeterminate"/>, or <see cref="ToggleSwitch.Unchecked"/> event. 
		/// <see cref="bool"/> or null The default is false.
		/// </value>
		public bool? IsChecked {
			get { return (bool?)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}
		
		/// <summary>
		/// Gets or sets whether the switch is drawn with gradient effects.
		/// </summary>
		/// <value><c>true</c> if effects are drawn; otherwise, <c>false</c>.</value>
		public bool IsSwitchEffectEnabled {
			get { return (bool)GetValue(IsSwitchEffectEnabledProperty); }
			set { SetValue(IsSwitchEffectEnabledProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the control supports three states.
		/// </summary>
		/// <value><c>true</c> if the control supports three states; otherwise, <c>false</c>.</value>
		public bool IsThreeState {
			get { return (bool)GetValue(IsThreeStateProperty); }
			set { SetValue(IsThreeStateProperty, value); }
		}

		/// <summary>
		/// Gets or sets <see cref="bool"/> whether the control is rendering as focused.
		/// </summary>
		/// <value><c>true</c> if rendering as focused; otherwise, <c>false</c>.</value>
		protected bool RenderedFocused {
			get { return (bool)GetValue(RenderedFocusedProperty); }
			set { SetValue(RenderedFocusedProperty, value); }
		}

		/// <summary>
		/// Gets or sets the brush used to color the shaft.
		/// </summary>
		/// <value>A <see cref="Brush"/>.</value>
		public Brush ShaftBrush {
			get { return (Brush)GetValue(ShaftBrushProperty); }
			set { SetValue(ShaftBrushProperty, value); }
		}

		/// <summary>
		/// Gets or sets the duration to use when animating the switch.
		/// </summary>
		/// <value>A <see cref="Duration"/>.</value>
		public Duration SwitchInterval {
			get { return (Duration)GetValue(SwitchIntervalProperty); }
			set { SetValue(SwitchIntervalProperty, value); }
		}

		/// <summary>
		/// Gets or sets the radius ratio.
		/// </summary>
		/// <value>The switch radius ratio.</value>
		public double SwitchRadiusRatio {
			get { return (double)GetValue(SwitchRadiusRatioProperty); }
			set { SetValue(SwitchRadiusRatioProperty, value); }
		}

		/// <summary>
		/// Gets or sets the switch offset from its initial position.
		/// </summary>
		/// <value>The switch offset.</value>
		protected double SwitchOffset {
			get { return (double)GetValue(SwitchOffsetProperty); }
			set { SetValue(SwitchOffsetProperty, value); }
		}

		/// <summary>
		/// Gets or sets the type of switch to use.
		/// </summary>
		/// <value>The type of the switch.</value>
		public ToggleSwitchType SwitchType {
			get { return (ToggleSwitchType)GetValue(SwitchTypeProperty); }
			set { SetValue(SwitchTypeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the brush used to color the tip.
		/// </summary>
		/// <value>A <see cref="Brush"/>.</value>
		public Brush TipBrush {
			get { return (Brush)GetValue(TipBrushProperty); }
			set { SetValue(TipBrushProperty, value); }
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Occurs when the IsChecked property is changed to true.
		/// </summary>
		[Description("Occurs when the IsChecked property is changed to true.")]
		public event RoutedEventHandler Checked {
			add { AddHandler(CheckedEvent, value); }
			remove { RemoveHandler(CheckedEvent, value); }
		}

		/// <summary>
		/// Occurs when the IsChecked property is changed to null.
		/// </summary>
		[Description("Occurs when the IsChecked property is changed to null.")]
		public event RoutedEventHandler Indeterminate {
			add { AddHandler(IndeterminateEvent, value); }
			remove { RemoveHandler(IndeterminateEvent, value); }
		}

		/// <summary>
		/// Occurs when the IsChecked property is changed to false.
		/// </summary>
		[Description("Occurs when the IsChecked property is changed to false.")]
		public event RoutedEventHandler Unchecked {
			add { AddHandler(UncheckedEvent, value); }
			remove { RemoveHandler(UncheckedEvent, value); }
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Raises the <see cref="ToggleSwitch.Checked"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
		protected virtual void OnChecked(RoutedEventArgs e) {
			RaiseEvent(e);
		}

		/// <summary>
		/// Returns class-specific <see cref="AutomationPeer"/> subclass to associate with the <see cref="ToggleSwitch"/>.
		/// </summary>
		/// <returns>The class-specific subclass of <see cref="AutomationPeer"/>.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new ToggleSwitchAutomationPeer(this);
		}
		
		/// <summary>
		/// Raises the <see cref="ToggleSwitch.Indeterminate"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
		protected virtual void OnIndeterminate(RoutedEventArgs e) {
			RaiseEvent(e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown"/> routed event by using the event data that is passed to it.
		/// </summary>
		/// <param name="e">The <see cref="MouseButtonEventArgs"/> that contains event data. This event data reports details about the mouse button that was pressed and the handled state.</param>
		protected override void OnMouseDown(MouseButtonEventArgs e) {
			if (e == null)
				throw new ArgumentNullException("e");
			
			if (e.LeftButton == MouseButtonState.Pressed) {
				e.Handled = true;
				
				Focus();
				OnToggle();
			}
			
			base.OnMouseDown(e);
		}
		
		/// <summary>
		/// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.</param>
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			
			RenderToggleSwitch(drawingContext);
		}

		/// <summary>
		/// Provide a common method for toggle, which is called by <see cref="ToggleSwitch.OnMouseDown"/>.
		/// </summary>
		protected internal virtual void OnToggle() {
			switch (IsChecked) {
				case true:
					if (IsThreeState)
						IsChecked = null;
					else
						IsChecked = false;
					break;
				case null:
					IsChecked = false;
					break;
				default:
					IsChecked = true;
					break;
			}
		}

		/// <summary>
		/// Raises the <see cref="ToggleSwitch.Unchecked"/> event.
		/// </summary>
		/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
		protected virtual void OnUnchecked(RoutedEventArgs e) {
			RaiseEvent(e);
		}
		
		/// <summary>
		/// Renders the toggle switch.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for a specific element.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		protected virtual void RenderToggleSwitch(DrawingContext drawingContext) {
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");

			Point center = new Point(ActualWidth / 2, ActualHeight / 2);
			double radius = Radius.GetPixels(Math.Min(center.X, center.Y)) * SwitchRadiusRatio;

			Pen     pen = null;
			if ((RenderedFocused) && (FocusBrush != null)) {
				Brush brush = FocusBrush;
				pen = new Pen(brush, FocusExtent.GetPixels(radius));
			}

			// 绘制底边
			drawingContext.DrawGeometry(BaseBackground, pen, new EllipseGeometry(center, radius, radius));

			// 绘制内部八边形
			drawingContext.DrawGeometry(BaseAccentBrush, null, GeometryBuilder.CreateGeometry(new OctagonShape(center, radius * 0.95)));

			// 绘制小球
			Brush work = BallBrush;
			SolidColorBrush color = work as SolidColorBrush;
			if ((IsSwitchEffectEnabled) && (color != null)) {
				RadialGradientBrush ballBrush = new RadialGradientBrush();
				ballBrush.GradientOrigin = new Point(0.375, 0.333);
				ballBrush.GradientStops.Add(new GradientStop(Colors.White, 0));
				ballBrush.GradientStops.Add(new GradientStop(color.Color, 0.75));
				if (ballBrush.CanFreeze)
					ballBrush.Freeze();
				work = ballBrush;
			}
			drawingContext.DrawGeometry(work, null, new EllipseGeometry(center, radius * 0.6, radius * 0.6));

			ToggleSwitchType type = SwitchType;
			switch (type) {
				case ToggleSwitchType.Flat: {
					double offset = (radius * 0.7) * SwitchOffset;
					double size = radius * 0.7;
					double height = size * 0.4;
					Rect bounds = new Rect(center.X - (size / 2), center.Y + offset - (height / 2), size, height);
					Rect inner = new Rect(center.X - (size / 4), center.Y - (height / 4), size / 2, height / 2);
					PathFigure shaft = null;

					if (offset < 0) {
						shaft = new PathFigure();
						shaft.StartPoint = bounds.BottomLeft;
						shaft.Segments.Add(new LineSegment(bounds.BottomRight, true));
						shaft.Segments.Add(new LineSegment(inner.BottomRight, true));
						shaft.Segments.Add(new LineSegment(inner.BottomLeft, true));
						shaft.IsClosed = true;
					} else if (offset > 0) {
						shaft = new PathFigure();
						shaft.StartPoint = bounds.TopRight;
						shaft.Segments.Add(new LineSegment(bounds.TopLeft, true));
						shaft.Segments.Add(new LineSegment(inner.TopLeft, true));
						shaft.Segments.Add(new LineSegment(inner.TopRight, true));
						shaft.IsClosed = true;
					}

					// 绘制滑杆
					if (shaft != null) {
						work = ShaftBrush;
						color = work as SolidColorBrush;
						if ((IsSwitchEffectEnabled) && (color != null)) {
							LinearGradientBrush shaftBrush = new LinearGradientBrush();
							shaftBrush.StartPoint = new Point(-0.188, 0.985);
							shaftBrush.EndPoint = new Point(1.23, 0.833);
							shaftBrush.GradientStops.Add(new GradientStop(ColorHelper.Darken(color.Color, 2f), 0.491));
							shaftBrush.GradientStops.Add(new GradientStop(ColorHelper.Brighten(color.Color, 2f), 0));
							if (shaftBrush.CanFreeze)
								shaftBrush.Freeze();
							work = shaftBrush;
						}

						drawingContext.DrawGeometry(work, null, new PathGeometry(new PathFigure[] { shaft }));
					}

					// 绘制滑块末端
					work = TipBrush;
					color = work as SolidColorBrush;
					if ((IsSwitchEffectEnabled) && (color != null)) {
						LinearGradientBrush tipBrush = new LinearGradientBrush();
						tipBrush.StartPoint = new Point(-0.188, 0.985);
						tipBrush.EndPoint = new Point(1.23, 0.833);
						tipBrush.GradientStops.Add(new GradientStop(ColorHelper.Darken(color.Color, 2f), 0));
						tipBrush.GradientStops.Add(new GradientStop(ColorHelper.Brighten(color.Color, 2f), 0.491));
						if (tipBrush.CanFreeze)
							tipBrush.Freeze();
						work = tipBrush;
					}

					drawingContext.DrawGeometry(work, null, new RectangleGeometry(bounds));
					break;
				}
				case ToggleSwitchType.Circular: {
					double offset = (radius * 0.55) * SwitchOffset;
					double size = radius * 0.8;
					double innerSize = size * 0.5;
					double height = 0;
					Rect bounds = new Rect(center.X - (size / 2), center.Y + offset - (size / 2), size, size);
					Rect inner = new Rect(center.X - (innerSize / 2), center.Y - (height / 2), innerSize, height);
					PathFigure shaft = null;

					if (offset < 0) {
						shaft = new PathFigure();
						shaft.StartPoint = new Point(inner.Left, center.Y + offset);
						shaft.Segments.Add(new LineSegment(new Point(inner.Right, center.Y + offset), true));
						shaft.Segments.Add(new LineSegment(inner.BottomRight, true));
						shaft.Segments.Add(new ArcSegment(inner.BottomLeft, new Size(size / 3, size / 3), 0, false, SweepDirection.Clockwise, true));
						shaft.IsClosed = true;
					} else if (offset > 0) {
						shaft = new PathFigure();
						shaft.StartPoint = new Point(inner.Right, center.Y + offset);
						shaft.Segments.Add(new LineSegment(new Point(inner.Left, center.Y + offset), true));
						shaft.Segments.Add(new LineSegment(inner.TopLeft, true));
						shaft.Segments.Add(new ArcSegment(inner.TopRight, new Size(size / 3, size / 3), 0, false, SweepDirection.Clockwise, true));
						shaft.IsClosed = true;
					}

					// 绘制滑杆
					if (shaft != null) {
						work = ShaftBrush;
						color = work as SolidColorBrush;
						if ((IsSwitchEffectEnabled) && (color != null)) {
							LinearGradientBrush shaftBrush = new LinearGradientBrush();
							shaftBrush.StartPoint = new Point(0, 1);
							shaftBrush.EndPoint = new Point(1, 1);
							if (offset > 0) {
								shaftBrush.GradientStops.Add(new GradientStop(color.Color, 0));
								shaftBrush.GradientStops.Add(new GradientStop(Colors.White, 0.333));
								shaftBrush.GradientStops.Add(new GradientStop(color.Color, 1));
							} else {
								shaftBrush.GradientStops.Add(new GradientStop(Colors.White, 0));
								shaftBrush.GradientStops.Add(new GradientStop(color.Color, 0.3));
								shaftBrush.GradientStops.Add(new GradientStop(ColorHelper.Darken(color.Color, 2f), 1));
							}
							if (shaftBrush.CanFreeze)
								shaftBrush.Freeze();
							work = shaftBrush;
						}

						drawingContext.DrawGeometry(work, null, new PathGeometry(new PathFigure[] { shaft }));
					}

					// 绘制滑块末端
					work = TipBrush;
					color = work as SolidColorBrush;
					if ((IsSwitchEffectEnabled) && (color != null)) {
						double x = (SwitchOffset + 1) / 2;
						RadialGradientBrush tipBrush = new RadialGradientBrush();
						tipBrush.GradientOrigin = new Point(0.35 + x * 0.05, 0.1 + x * 0.2);
						tipBrush.GradientStops.Add(new GradientStop(Color.FromArgb(255, 255, 255, 255), 0));
						tipBrush.GradientStops.Add(new GradientStop(color.Color, 0.812));
						if (tipBrush.CanFreeze)
							tipBrush.Freeze();
						work = tipBrush;
					}

					drawingContext.DrawGeometry(work, null, new EllipseGeometry(bounds));
					break;
				}
			}
		}

		#endregion
		
		#region Internal and Private Methods

		private static bool ValidateSwitchOffset(object value) {
			return ValidationHelper.ValidateDoubleIsBetweenInclusive(value, -1, 1);
		}

		private static bool ValidateSwitchRadiusRatio(object value) {
			return ValidationHelper.ValidateDoubleIsBetweenInclusive(value, 0, 1);
		}
		
		/// <summary>
		/// Updates the switch offset from the center of the rail.
		/// </summary>
		protected virtual void UpdateSwitchOffset() {
			double offset = 0;
			
			bool? currValue = IsChecked;
			if (currValue.HasValue) {
				offset = currValue.Value ? 1 : -1;
			} else {
				offset = -0.3;
			}

			if (doblueToggle != null)
				doblueToggle.Children.Clear();
			else
				doblueToggle = new Storyboard();

			if (IsInitialized) {
				DoubleAnimation toggle = new DoubleAnimation();
				toggle.To = offset;
				toggle.Duration = SwitchInterval;
				Storyboard.SetTargetProperty(toggle, new PropertyPath(ToggleSwitch.SwitchOffsetProperty));

				doblueToggle.Children.Add(toggle);
				doblueToggle.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
			} else {
				BeginAnimation(ToggleSwitch.SwitchOffsetProperty, null);
				SwitchOffset = offset;
			}
		}
		
		#endregion
	}

}
