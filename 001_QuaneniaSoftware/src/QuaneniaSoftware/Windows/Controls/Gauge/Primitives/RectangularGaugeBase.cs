namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Media;
    using QuaneniaSoftware.Windows.Data;
    using QuaneniaSoftware.Windows.Media;

    /// <summary>
    /// Represents a rectangular gauge control.
    /// </summary>
    [DesignTimeVisible(false)]
    public abstract class RectangularGaugeBase : GaugeBase {

        private RectangularGlassEffect glassEffect;

		/// <summary>
		/// Identifies the <see cref="BackgroundGeometry"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty BackgroundGeometryProperty = CircularGaugeBase.BackgroundGeometryProperty.AddOwner(typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BackgroundImageSource"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty BackgroundImageSourceProperty = CircularGaugeBase.BackgroundImageSourceProperty.AddOwner(typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="BackgroundSizeRatio"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty BackgroundSizeRatioProperty = DependencyProperty.Register(
            "BackgroundSizeRatio",
            typeof(double),
            typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(0.88, FrameworkPropertyMetadataOptions.AffectsRender),
            new ValidateValueCallback(RectangularGaugeBase.__ValidateBackgroundSizeRatioProperty));

		/// <summary>
		/// Identifies the <see cref="BackgroundType"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty BackgroundTypeProperty = DependencyProperty.Register(
            "BackgroundType",
            typeof(RectangularBackgroundType),
            typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(RectangularBackgroundType.RoundedRectangleLightGradient, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="FrameType"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty FrameTypeProperty = DependencyProperty.Register(
            "FrameType",
            typeof(RectangularFrameType),
            typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(RectangularFrameType.RoundedRectangleDarkerGradient, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(RectangularGaugeBase.OnFrameTypeChanged)));

		/// <summary>
		/// Identifies the <see cref="GlassType"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty GlassTypeProperty = DependencyProperty.Register(
            "GlassType",
            typeof(RectangularGlassType),
            typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(RectangularGlassType.None, FrameworkPropertyMetadataOptions.AffectsRender,
                new PropertyChangedCallback(RectangularGaugeBase.OnGlassTypeChanged)));

		/// <summary>
		/// Identifies the <see cref="RimGeometry"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty RimGeometryProperty = CircularGaugeBase.RimGeometryProperty.AddOwner(typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Identifies the <see cref="RimImageSource"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty RimImageSourceProperty = CircularGaugeBase.RimImageSourceProperty.AddOwner(typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
		/// Identifies the <see cref="RimType"/> dependency property.
		/// </summary>
        public static readonly DependencyProperty RimTypeProperty = DependencyProperty.Register(
            "RimType",
            typeof(RectangularRimType),
            typeof(RectangularGaugeBase),
            new FrameworkPropertyMetadata(RectangularRimType.RoundedRectangleDarkerGradient, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Initializes a new instance of the RectangularGaugeBase class.
        /// </summary>
        protected RectangularGaugeBase() {
            this.ResetGlassEffect();
        }

        /// <summary>
        /// Called when the value of a dependency property changes.
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> the property is set on.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> that contains the old and new values for this property.</param>
        private static void OnFrameTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            RectangularGaugeBase control = d as RectangularGaugeBase;
            if (control != null)
                control.OnFrameTypeChanged();
        }

        /// <summary>
        /// Called when the value of a dependency property changes.
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> the property is set on.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> that contains the old and new values for this property.</param>
        private static void OnGlassTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            RectangularGaugeBase control = d as RectangularGaugeBase;
            if (control != null)
                control.OnGlassTypeChanged();
        }

        /// <summary>
        /// Called when the <see cref="FrameType"/> property changes.
        /// </summary>
        private void OnFrameTypeChanged() {
            switch (this.FrameType) {
				case RectangularFrameType.RoundedRectangleLightGradient:
					this.BackgroundType = RectangularBackgroundType.RoundedRectangleLightGradient;
					this.RimType = RectangularRimType.RoundedRectangleLightGradient;
					this.BackgroundSizeRatio = 0.88;
					break;
				case RectangularFrameType.RoundedRectangleDarkerGradient:
					this.BackgroundType = RectangularBackgroundType.RoundedRectangleLightGradient;
					this.RimType = RectangularRimType.RoundedRectangleDarkerGradient;
					this.BackgroundSizeRatio = 0.88;
					break;
				case RectangularFrameType.ClippedRectangle:
					this.BackgroundType = RectangularBackgroundType.ClippedRectangle;
					this.RimType = RectangularRimType.ClippedRectangle;
					this.BackgroundSizeRatio = 0.92;
					break;
				case RectangularFrameType.RoundedSideThickRim:
					this.BackgroundType = RectangularBackgroundType.RoundedSide;
					this.RimType = RectangularRimType.RoundedSideThickRim;
					this.BackgroundSizeRatio = 0.84;
					break;
				case RectangularFrameType.RoundedRectangleThinRim:
					this.BackgroundType = RectangularBackgroundType.RoundedRectangleDarkGradient;
					this.RimType = RectangularRimType.RoundedRectangleThinRim;
					this.BackgroundSizeRatio = 0.92;
					break;
				case RectangularFrameType.RectangleGradient:
					this.BackgroundType = RectangularBackgroundType.RoundedRectangleDarkGradient;
					this.RimType = RectangularRimType.RectangleGradient;
					this.BackgroundSizeRatio = 0.92;
					break;
				case RectangularFrameType.None:
					this.BackgroundType = RectangularBackgroundType.None;
					this.RimType = RectangularRimType.None;
					this.BackgroundSizeRatio = 0.9;
					break;
				case RectangularFrameType.RoundedSideThinRim:
					this.BackgroundType = RectangularBackgroundType.RoundedSide;
					this.RimType = RectangularRimType.RoundedSideThinRim;
					this.BackgroundSizeRatio = 0.92;
					break;
			}
        }

        /// <summary>
        /// Called when the <see cref="GlassType"/> property changes.
        /// </summary>
        private void OnGlassTypeChanged() {
            this.ResetGlassEffect();
        }

        /// <summary>
        /// Resets the glass effect.
        /// </summary>
        private void ResetGlassEffect() {
            if (this.glassEffect != null) {
                ((IVisualParent)this).RemoveVisualChild(this.glassEffect);
                ((ILogicalParent)this).RemoveLogicalChild(this.glassEffect);
            }

            this.glassEffect = new RectangularGlassEffect(this.GlassType);

            ((ILogicalParent)this).AddLogicalChild(this.glassEffect);
            ((IVisualParent)this).AddVisualChild(this.glassEffect);

            GaugeElement.SetZIndex(this.glassEffect, 100);
        }

        /// <summary>
        /// When implemented in a derived class, returns class-specific arrangement size.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize) {
            if (this.glassEffect != null)
                this.glassEffect.Arrange(new Rect(new Point(), finalSize));

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Gets or sets the <see cref="Geometry"/> that acts as a user-supplied background shape.
        /// </summary>
        /// <value>
        /// The <see cref="Geometry"/> that acts as a user-supplied background shape.
        /// The default is <see langword="null"/>.
        /// </value>
        /// <remarks>
        /// This property is ignored if the <see cref="BackgroundType"/> property is not set to
        /// <see cref="RectangularBackgroundType.CustomBackgroundGeometry"/>.
        /// </remarks>
        public Geometry BackgroundGeometry {
            get {
                return (Geometry)this.GetValue(BackgroundGeometryProperty);
            }
            set {
                this.SetValue(BackgroundGeometryProperty, value);
            }
        }

		/// <summary>
		/// Gets or sets the <see cref="ImageSource"/> that acts as a user-supplied background image.
		/// </summary>
		/// <value>
		/// The <see cref="ImageSource"/> that acts as a user-supplied background image.
		/// The default is <see langword="null"/>.
		/// </value>
		/// <remarks>
		/// This property is ignored if the <see cref="BackgroundType"/> property is not set to
		/// <see cref="RectangularBackgroundType.CustomBackgroundImage"/>.
		/// </remarks>
        public ImageSource BackgroundImageSource {
            get {
                return (ImageSource)this.GetValue(BackgroundImageSourceProperty);
            }
            set {
                this.SetValue(BackgroundImageSourceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the gauge's background size ratio.
        /// </summary>
        /// <value>The gauge's background size ratio.</value>
        public double BackgroundSizeRatio {
            get {
                return (double)this.GetValue(BackgroundSizeRatioProperty);
            }
            set {
                this.SetValue(BackgroundSizeRatioProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the gauge's background type.
        /// </summary>
        /// <value>The gauge's background type.</value>
        public RectangularBackgroundType BackgroundType {
            get {
                return (RectangularBackgroundType)this.GetValue(BackgroundTypeProperty);
            }
            set {
                this.SetValue(BackgroundTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets a value indicating the frame angle.
        /// </summary>
        protected virtual double FrameAngle {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Gets or sets the gauge's frame type.
        /// </summary>
        /// <value>The gauge's frame type.</value>
        public RectangularFrameType FrameType {
            get {
                return (RectangularFrameType)this.GetValue(FrameTypeProperty);
            }
            set {
                this.SetValue(FrameTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the gauge's glass type.
        /// </summary>
        /// <value>The gauge's glass type.</value>
        public RectangularGlassType GlassType {
            get {
                return (RectangularGlassType)this.GetValue(GlassTypeProperty);
            }
            set {
                this.SetValue(GlassTypeProperty, value);
            }
        }

		/// <summary>
		/// Gets an enumerator to the control's logical children.
		/// </summary>
		protected override IEnumerator LogicalChildren {
			get {
				return LogicalTreeHelperExtended.Merge(
					base.LogicalChildren,
					this.glassEffect
				);
			}
		}

		/// <summary>
		/// When overridden in a derived class, measures children of this control and determines
		/// a desired size for this control.
		/// </summary>
		/// <param name="availableSize">Available space that a parent can make available to its children.</param>
		/// <returns>A desired size for the control.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			if (this.glassEffect != null)
				this.glassEffect.Measure(availableSize);

			return base.MeasureOverride(availableSize);
		}

        /// <summary>
        /// Draws the content of a <see cref="System.Windows.Media.DrawingContext"/> object during the render pass of a <see cref="System.Windows.Controls.Panel"/> element.
        /// </summary>
        /// <param name="drawingContext">The <see cref="System.Windows.Media.DrawingContext"/> object to draw.</param>
        protected override void OnRender(DrawingContext drawingContext) {
            this.RenderFrameRim(drawingContext);
            this.RenderFrameBackground(drawingContext);
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Renders the frame background.
        /// </summary>
        /// <param name="drawingContext">The <see cref="DrawingContext"/> object to draw.</param>
        protected virtual void RenderFrameBackground(DrawingContext drawingContext) {
            // Validate
            if (drawingContext == null)
                throw new ArgumentNullException("drawingContext");

            // Calculate inner-outer
            Rect backgroundRect = new Rect(new Point(), new Size(this.ActualWidth, this.ActualHeight));
            double rectRadius = Math.Max(Math.Min(this.ActualWidth, this.ActualHeight) * 0.2, 2);
            double backgroundRectMargin = -Math.Min(this.ActualWidth, this.ActualHeight) * (1.0 - this.BackgroundSizeRatio) * 0.5;

            // Check for the easy shapes
            if (RectangularBackgroundType.None == this.BackgroundType) {
                return;
            } else if (RectangularBackgroundType.CustomBackgroundImage == this.BackgroundType) {
				if (this.BackgroundImageSource == null)
					return;

				var center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
                var imageDrawing = new ImageDrawing(this.BackgroundImageSource, new Rect(center.X - this.ActualWidth * this.BackgroundSizeRatio / 2, center.Y - this.ActualHeight * this.BackgroundSizeRatio / 2, this.ActualWidth * this.BackgroundSizeRatio, this.ActualHeight * this.BackgroundSizeRatio));
                drawingContext.DrawDrawing(imageDrawing);
            } else {
                // Handle the remaining shape cases
                Color backgroundColor = Colors.Transparent;
                bool backgroundEffectEnabled = false;

                SolidColorBrush backgroundSolidBrush = this.Background as SolidColorBrush;
                if (backgroundSolidBrush != null) {
                    backgroundColor = backgroundSolidBrush.Color;
                    backgroundEffectEnabled = this.IsBackgroundEffectEnabled;
                }

                double frameAngle = this.FrameAngle;
                RectangularBackgroundType backgroundType = this.BackgroundType;
                switch (backgroundType) {
					case RectangularBackgroundType.ClippedRectangle: {
						double backgroundRectRadius = rectRadius * 0.4;
						backgroundRect.Inflate(backgroundRectMargin, backgroundRectMargin);
						Geometry backgroundGeometry = GeometryBuilder.Create(new RoundedRectangleShape(backgroundRect, backgroundRectRadius, backgroundRectRadius, true));

						if (backgroundEffectEnabled) {
							LinearGradientBrush backgroundGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(backgroundColor, 7),
								ColorHelper.AdjustDarkness(backgroundColor, 4), frameAngle);
							backgroundGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustDarkness(backgroundColor, 4), 0.85));
							if (backgroundGradientBrush.CanFreeze)
								backgroundGradientBrush.Freeze();
							drawingContext.DrawGeometry(backgroundGradientBrush, null, backgroundGeometry);
						} else {
							drawingContext.DrawGeometry(this.Background, null, backgroundGeometry);
						}
						break;
					}
					case RectangularBackgroundType.CustomBackgroundGeometry: {
						Geometry backgroundGeometry = this.BackgroundGeometry;
						if (backgroundGeometry == null)
							return;

						Rect eb = backgroundGeometry.Bounds;
						Point ec = new Point(backgroundRect.Left + backgroundRect.Width / 2, backgroundRect.Top + backgroundRect.Height / 2);
						double tx = ec.X - (eb.Left + eb.Width / 2);
						double ty = ec.Y - (eb.Top + eb.Height / 2);
						double scaleX = backgroundRect.Width * BackgroundSizeRatio / eb.Width;
						double scaleY = backgroundRect.Height * BackgroundSizeRatio / eb.Height;

						TransformGroup tg= new TransformGroup();
						tg.Children.Add(new TranslateTransform(tx, ty));
						tg.Children.Add(new ScaleTransform(scaleX, scaleY, ec.X, ec.Y));

						drawingContext.PushTransform(tg);

						Brush effectBackground = null;

						if (backgroundEffectEnabled) {
							// Use an effect
							effectBackground = LinearGradientBrushExtension.CreateBrush(
								ColorHelper.AdjustDarkness(backgroundColor, 0),
								ColorHelper.AdjustLightness(backgroundColor, 4), LinearGradientType.BackwardDiagonal);
							if (effectBackground.CanFreeze)
								effectBackground.Freeze();
						} else {
							// Do not use an effect
							effectBackground = this.Background;
						}

						try {
							drawingContext.DrawGeometry(effectBackground, null, backgroundGeometry);
						} finally {
							drawingContext.Pop();
						}
						break;
					}
					case RectangularBackgroundType.RoundedRectangleLightGradient: {
						double backgroundRectRadius = rectRadius * 0.4;
						backgroundRect.Inflate(backgroundRectMargin, backgroundRectMargin);
						Geometry backgroundGeometry = new RectangleGeometry(backgroundRect, backgroundRectRadius, backgroundRectRadius);

						if (backgroundEffectEnabled) {
							LinearGradientBrush backgroundGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(backgroundColor, 7),
								backgroundColor, frameAngle);
							backgroundGradientBrush.GradientStops.Add(new GradientStop(backgroundColor, 0.5));
							if (backgroundGradientBrush.CanFreeze)
								backgroundGradientBrush.Freeze();
							drawingContext.DrawGeometry(backgroundGradientBrush, null, backgroundGeometry);
						} else {
							drawingContext.DrawGeometry(this.Background, null, backgroundGeometry);
						}
						break;
					}
					case RectangularBackgroundType.RoundedSide: {
						backgroundRect.Inflate(backgroundRectMargin, backgroundRectMargin);
						double rimRectRadiusSide = Math.Min(backgroundRect.Height, backgroundRect.Width) / 2;
						Geometry backgroundGeometry = new RectangleGeometry(backgroundRect, rimRectRadiusSide, rimRectRadiusSide);

						if (backgroundEffectEnabled) {
							LinearGradientBrush backgroundGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(backgroundColor, 7),
								ColorHelper.AdjustDarkness(backgroundColor, 4), frameAngle);
							backgroundGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustDarkness(backgroundColor, 4), 0.7));
							if (backgroundGradientBrush.CanFreeze)
								backgroundGradientBrush.Freeze();
							drawingContext.DrawGeometry(backgroundGradientBrush, null, backgroundGeometry);
						} else {
							drawingContext.DrawGeometry(this.Background, null, backgroundGeometry);
						}
						break;
					}
					case RectangularBackgroundType.RoundedRectangleDarkGradient: {
						double backgroundRectRadius = rectRadius * 0.4;
						backgroundRect.Inflate(backgroundRectMargin, backgroundRectMargin);
						Geometry backgroundGeometry = new RectangleGeometry(backgroundRect, backgroundRectRadius, backgroundRectRadius);

						if (backgroundEffectEnabled) {
							LinearGradientBrush backgroundGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(backgroundColor, 7),
								ColorHelper.AdjustDarkness(backgroundColor, 4), frameAngle);
							backgroundGradientBrush.GradientStops.Add(new GradientStop(ColorHelper.AdjustDarkness(backgroundColor, 4), 0.7));
							if (backgroundGradientBrush.CanFreeze)
								backgroundGradientBrush.Freeze();
							drawingContext.DrawGeometry(backgroundGradientBrush, null, backgroundGeometry);
						} else {
							drawingContext.DrawGeometry(this.Background, null, backgroundGeometry);
						}
						break;
					}
                }
            }
        }

        /// <summary>
        /// Renders the frame rim.
        /// </summary>
        /// <param name="drawingContext">The <see cref="DrawingContext"/> object to draw.</param>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected virtual void RenderFrameRim(DrawingContext drawingContext) {
            // Validate
            if (drawingContext == null)
                throw new ArgumentNullException("drawingContext");
			
			// Calculate inner-outer
			Rect rect = new Rect(new Point(), new Size(this.ActualWidth, this.ActualHeight));
			double rimRectRadius = Math.Max(Math.Min(this.ActualWidth, this.ActualHeight) * 0.2, 2);
			
			// Check for the easy shapes
			if (RectangularRimType.None == this.RimType) {
				return;
			} else if (RectangularRimType.CustomRimImage == this.RimType) {
				if (this.RimImageSource == null)
					return;

				var center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
				var imageDrawing = new ImageDrawing(this.RimImageSource, new Rect(center.X - this.ActualWidth / 2, center.Y - this.ActualHeight / 2, this.ActualWidth, this.ActualHeight));
				drawingContext.DrawDrawing(imageDrawing);
			} else {
				// Handle the remaining shape cases
				Color rimColor = Colors.Transparent;
				bool rimEffectEnabled = false;

				SolidColorBrush rimSolidBrush = this.RimBrush as SolidColorBrush;
				if (rimSolidBrush != null) {
					rimColor = rimSolidBrush.Color;
					rimEffectEnabled = this.IsRimEffectEnabled;
				}

				double frameAngle = this.FrameAngle;
				RectangularRimType rimType = this.RimType;
				switch (rimType) {
					case RectangularRimType.ClippedRectangle: {
						double rimRectRadius2 = rimRectRadius * 0.4;
						Geometry rimGeometry = GeometryBuilder.Create(new RoundedRectangleShape(rect, rimRectRadius2, rimRectRadius2, true));
						drawingContext.DrawGeometry(this.RimBrush, null, rimGeometry);

						if (rimEffectEnabled) {
							double rimOffset = -rimRectRadius * 0.1;
							rect.Inflate(rimOffset, rimOffset);

							rimGeometry = GeometryBuilder.Create(new RoundedRectangleShape(rect, rimRectRadius2, rimRectRadius2, true));
							LinearGradientBrush rimGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(rimColor, 7),
								rimColor, frameAngle);
							rimGradientBrush.GradientStops.Add(new GradientStop(rimColor, 0.7));
							if (rimGradientBrush.CanFreeze)
								rimGradientBrush.Freeze();
							drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
						}
						break;
					}
					case RectangularRimType.CustomRimGeometry: {
						Geometry rimUserGeometry = this.RimGeometry;
						if (rimUserGeometry == null)
							return;

						Rect eb = rimUserGeometry.Bounds;
						Point ec = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
						double tx = ec.X - (eb.Left + eb.Width / 2);
						double ty = ec.Y - (eb.Top + eb.Height / 2);
						double scaleX = rect.Width / eb.Width;
						double scaleY = rect.Height / eb.Height;

						TransformGroup tg= new TransformGroup();
						tg.Children.Add(new TranslateTransform(tx, ty));
						tg.Children.Add(new ScaleTransform(scaleX, scaleY, ec.X, ec.Y));

						drawingContext.PushTransform(tg);

						Brush effectRim = null;

						if (rimEffectEnabled) {
							// Use an effect
							effectRim = LinearGradientBrushExtension.CreateBrush(
								ColorHelper.AdjustDarkness(rimColor, 0),
								ColorHelper.AdjustLightness(rimColor, 4), LinearGradientType.ForwardDiagonal);
							if (effectRim.CanFreeze)
								effectRim.Freeze();
						} else {
							effectRim = this.RimBrush;
						}

						try {
							drawingContext.DrawGeometry(effectRim, null, rimUserGeometry);
						} finally {
							drawingContext.Pop();
						}
						break;
					}
					case RectangularRimType.RectangleGradient: {
						Geometry rimGeometry = new RectangleGeometry(rect);
						drawingContext.DrawGeometry(this.RimBrush, null, rimGeometry);

						if (rimEffectEnabled) {
							double rimOffset = -rimRectRadius * 0.1;
							rect.Inflate(rimOffset, rimOffset);

							rimGeometry = new RectangleGeometry(rect);
							LinearGradientBrush rimGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(rimColor, 7),
								rimColor, frameAngle);
							rimGradientBrush.GradientStops.Add(new GradientStop(rimColor, 0.7));
							if (rimGradientBrush.CanFreeze)
								rimGradientBrush.Freeze();
							drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometry);
						}
						break;
					}
					case RectangularRimType.RoundedRectangleDarkerGradient: {
						double rimRectRadius2 = rimRectRadius * 0.4;
						Geometry rimGeometryFlat = new RectangleGeometry(rect, rimRectRadius2, rimRectRadius2);

						drawingContext.DrawGeometry(this.RimBrush, null, rimGeometryFlat);

						if (rimEffectEnabled) {
							double rimOffset = -rimRectRadius * 0.1;
							rect.Inflate(rimOffset, rimOffset);
							rimGeometryFlat = new RectangleGeometry(rect, rimRectRadius2, rimRectRadius2);

							Brush rimGradientBrush = LinearGradientBrushExtension.CreateBrush(
								ColorHelper.AdjustLightness(rimColor, 0),
								ColorHelper.AdjustLightness(rimColor, 2), LinearGradientType.Vertical);
							if (rimGradientBrush.CanFreeze)
								rimGradientBrush.Freeze();
							drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometryFlat);
						}
						break;
					}
					case RectangularRimType.RoundedRectangleLightGradient: {
						double rimRectRadius2 = rimRectRadius * 0.4;
						Geometry rimGeometryFlat = new RectangleGeometry(rect, rimRectRadius2, rimRectRadius2);
						drawingContext.DrawGeometry(this.RimBrush, null, rimGeometryFlat);

						if (rimEffectEnabled) {
							double rimOffset = -rimRectRadius * 0.1;
							rect.Inflate(rimOffset, rimOffset);
							rimGeometryFlat = new RectangleGeometry(rect, rimRectRadius2, rimRectRadius2);

							LinearGradientBrush rimGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(rimColor, 7),
								rimColor, frameAngle);
							rimGradientBrush.GradientStops.Add(new GradientStop(rimColor, 0.3));
							if (rimGradientBrush.CanFreeze)
								rimGradientBrush.Freeze();
							drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometryFlat);
						}
						break;
					}
					case RectangularRimType.RoundedRectangleThinRim: {
						double rimRectRadius2 = rimRectRadius * 0.4;
						Geometry rimGeometryFlat = new RectangleGeometry(rect, rimRectRadius2, rimRectRadius2);

						drawingContext.DrawGeometry(this.RimBrush, null, rimGeometryFlat);

						if (rimEffectEnabled) {
							double rimOffset = -rimRectRadius * 0.1;
							rect.Inflate(rimOffset, rimOffset);
							rimGeometryFlat = new RectangleGeometry(rect, rimRectRadius2, rimRectRadius2);

							LinearGradientBrush rimGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(rimColor, 7),
								rimColor, frameAngle);
							rimGradientBrush.GradientStops.Add(new GradientStop(rimColor, 0.7));
							if (rimGradientBrush.CanFreeze)
								rimGradientBrush.Freeze();
							drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometryFlat);
						}
						break;
					}
					case RectangularRimType.RoundedSideThickRim: {
						double rimRectRadiusSide = Math.Min(rect.Height, rect.Width) / 2;
						Geometry rimGeometrySide = new RectangleGeometry(rect, rimRectRadiusSide, rimRectRadiusSide);

						drawingContext.DrawGeometry(this.RimBrush, null, rimGeometrySide);

						if (rimEffectEnabled) {
							double rimRectOffset = -rimRectRadius * 0.4;
							rect.Inflate(rimRectOffset, rimRectOffset);

							rimRectRadiusSide = Math.Min(rect.Height, rect.Width) / 2;
							rimGeometrySide = new RectangleGeometry(rect, rimRectRadiusSide, rimRectRadiusSide);

							LinearGradientBrush rimSideGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(rimColor, 7),
								rimColor, frameAngle);
							rimSideGradientBrush.GradientStops.Add(new GradientStop(rimColor, 0.5));

							drawingContext.DrawGeometry(rimSideGradientBrush, null, rimGeometrySide);
						}
						break;
					}
					case RectangularRimType.RoundedSideThinRim: {
						double rimRectRadiusSide = Math.Min(rect.Height, rect.Width) / 2;
						Geometry rimGeometrySide = new RectangleGeometry(rect, rimRectRadiusSide, rimRectRadiusSide);

						drawingContext.DrawGeometry(this.RimBrush, null, rimGeometrySide);

						if (rimEffectEnabled) {
							double rimRectOffset = -rimRectRadius * 0.2;
							rect.Inflate(rimRectOffset, rimRectOffset);

							rimRectRadiusSide = Math.Min(rect.Height, rect.Width) / 2;
							rimGeometrySide = new RectangleGeometry(rect, rimRectRadiusSide, rimRectRadiusSide);
							LinearGradientBrush rimGradientBrush = new LinearGradientBrush(
								ColorHelper.AdjustLightness(rimColor, 7),
								rimColor, frameAngle);
							rimGradientBrush.GradientStops.Add(new GradientStop(rimColor, 0.7));
							if (rimGradientBrush.CanFreeze)
								rimGradientBrush.Freeze();

							drawingContext.DrawGeometry(rimGradientBrush, null, rimGeometrySide);
						}
						break;
					}
				}
			}
        }

        /// <summary>
        /// Gets or sets the gauge's Rim geometry.
        /// </summary>
        /// <value>The gauge's Rim geometry.</value>
        public Geometry RimGeometry {
            get {
                return (Geometry)this.GetValue(RimGeometryProperty);
            }
            set {
                this.SetValue(RimGeometryProperty, value);
            }
        }

		/// <summary>
		/// Gets or sets the <see cref="ImageSource"/> that acts as a user-supplied rim image.
		/// </summary>
		/// <value>
		/// The <see cref="ImageSource"/> that acts as a user-supplied rim image.
		/// The default is <see langword="null"/>.
		/// </value>
		/// <remarks>
		/// This property is ignored if the <see cref="RimType"/> property is not set to
		/// <see cref="RectangularRimType.CustomRimImage"/>.
		/// </remarks>
        public ImageSource RimImageSource {
            get {
                return (ImageSource)this.GetValue(RimImageSourceProperty);
            }
            set {
                this.SetValue(RimImageSourceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the gauge's Rim type.
        /// </summary>
        /// <value>The gauge's Rim type.</value>
        public RectangularRimType RimType {
            get {
                return (RectangularRimType)this.GetValue(RimTypeProperty);
            }
            set {
                this.SetValue(RimTypeProperty, value);
            }
        }

        /// <summary>
        /// Validates a double to ensure it is in the range of 0 to 1 inclusively.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <returns>
        /// <see langword="true"/> if the value is in the range of 0 to 1 inclusively; otherwise, <see langword="false"/>.
        /// </returns>
        private static bool __ValidateBackgroundSizeRatioProperty(object value) {
            return ValidationHelper.ValidateDoubleIsBetweenInclusive(value, 0, 1);
        }
	}
}
