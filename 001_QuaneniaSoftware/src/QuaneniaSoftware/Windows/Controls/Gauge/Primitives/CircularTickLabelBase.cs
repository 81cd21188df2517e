using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>
	/// Represents a circular tick element.
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public abstract class CircularTickLabelBase : CircularTickBase {

		// Dependency Properties
		public static readonly DependencyProperty FontFamilyProperty;
		public static readonly DependencyProperty FontSizeProperty;
		public static readonly DependencyProperty FontStyleProperty;
		public static readonly DependencyProperty FontWeightProperty;
		public static readonly DependencyProperty ForegroundProperty;
		public static readonly DependencyProperty RoundModeProperty;
		public static readonly DependencyProperty TextFormatProperty;
		public static readonly DependencyProperty TextOrientationProperty;

		/// <summary>
		/// Gets the tick values that should be rendered.
		/// </summary>
		/// <returns>The tick values that should be rendered.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract DoubleCollection GetValues();

		/// <summary>
		/// Determines whether a specified value is valid for a <see cref="CircularTickLabelBase.TextFormatProperty"/> property.
		/// </summary>
		/// <param name="value">The value to check.</param>
		/// <returns><c>true</c> if the specified value is valid for a <see cref="CircularTickLabelBase.TextFormatProperty"/> property; otherwise, <c>false</c>.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		private static bool ValidateIsValidFormatString(object value) {
			string valueString = value as string;
			if (valueString == null)
				return false;

			try {
				string.Format(System.Globalization.CultureInfo.CurrentCulture, valueString, 0.0);
			}
			catch (FormatException) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets or sets the font family of labels.
		/// </summary>
		/// <value>The font family of labels. The default is <see cref="F:System.Windows.SystemFonts.MessageFontFamily"/>.</value>
		public FontFamily FontFamily {
			get { return (FontFamily)GetValue(FontFamilyProperty); }
			set { SetValue(FontFamilyProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font size of labels.
		/// </summary>
		/// <value>The font size of labels. The default is <see cref="P:System.Windows.SystemFonts.MessageFontSize"/> <see cref="P:Unit.IsPixel"/>.</value>
		public Unit FontSize {
			get { return (Unit)GetValue(FontSizeProperty); }
			set { SetValue(FontSizeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font style of labels.
		/// </summary>
		/// <value>The font style of labels. The default is <see cref="F:FontStyles.Normal"/>.</value>
		public FontStyle FontStyle {
			get { return (FontStyle)GetValue(FontStyleProperty); }
			set { SetValue(FontStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets the font weight of labels.
		/// </summary>
		/// <value>The font weight of labels. The default is <see cref="F:FontWeights.Normal"/>.</value>
		public FontWeight FontWeight {
			get { return (FontWeight)GetValue(FontWeightProperty); }
			set { SetValue(FontWeightProperty, value); }
		}

		/// <summary>
		/// Gets or sets the foreground of labels.
		/// </summary>
		/// <value>The foreground of labels. The default is <see cref="P:Brushes.WhiteSmoke"/>.</value>
		public Brush Foreground {
			get { return (Brush)GetValue(ForegroundProperty); }
			set { SetValue(ForegroundProperty, value); }
		}

		/// <summary>
		/// Gets the text representation of a value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The text representation of the value.</returns>
		protected virtual string GetValueText(double value) {
			value = QuaneniaSoftware.Windows.Data.MathHelper.Round(this.RoundMode, value);
			return string.Format(System.Globalization.CultureInfo.CurrentCulture, this.TextFormat, value);
		}

		/// <summary>
		/// When implemented in a derived class, performs the main drawing logic for the tick.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected override void OnRender(DrawingContext drawingContext) {
			if (drawingContext == null) throw new ArgumentNullException("drawingContext");

			Point centerPoint = new Point(
				this.ActualWidth / 2d,
				this.ActualHeight / 2d
			);

			// Get labelProperties
			FontFamily fontFamily = this.FontFamily;
			double fontSize = this.FontSize.GetPixels(this.Radius);
			FontStyle fontStyle = this.FontStyle;
			FontWeight fontWeight = this.FontWeight;
			Brush brush = this.Foreground;
			TextOrientation textOrientation = this.TextOrientation;

			if (fontSize <= 0d)
				return;

			// Get label values
			DoubleCollection values = GetValues();

			// If we have values
			if (values != null) {

				// Get border values
				double borderThickness = BorderWidth;
				Pen borderPen = (BorderBrush != null && borderThickness != 0d ?
					new Pen() {
						Brush = this.BorderBrush,
						DashStyle = this.BorderDashStyle,
						Thickness = borderThickness
					} :
					null);

				// For each value
				foreach (double value in values) {

					// Get the text
					string valueText = GetValueText(value);
					if (!string.IsNullOrEmpty(valueText)) {

						Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
						FormattedText text = new FormattedText(
							valueText,
							CultureInfo.CurrentUICulture,
							this.FlowDirection,
							typeface,
							fontSize,
							brush
						);
						Rect textBounds = Rect.Empty;

						Unit scaleOffset = ScaleOffset;
						double borderOffset = scaleOffset.GetPixels(this.Radius);
						ScalePlacement scalePlacement = ScalePlacement;

						switch (scalePlacement) {
							case ScalePlacement.Inside:
								textBounds = new Rect(centerPoint.X + this.Radius - this.ScaleBarExtent - text.Width / 2 - borderOffset, centerPoint.Y - text.Height / 2d, text.Width, text.Height);
								break;
							case ScalePlacement.Outside:
								textBounds = new Rect(centerPoint.X + this.Radius - text.Width / 2 + borderOffset, centerPoint.Y - text.Height / 2d, text.Width, text.Height);
								break;
							case ScalePlacement.Overlay:
								textBounds = new Rect(centerPoint.X + this.Radius - (this.ScaleBarExtent / 2d) - text.Width / 2 + borderOffset, centerPoint.Y - text.Height / 2d, text.Width, text.Height);
								break;
						}

						// Rotate to the value's position
						Point textCenter = new Point(textBounds.Left + textBounds.Width / 2d, textBounds.Top + textBounds.Height / 2d);
						double valueAngle = this.CalculateAngle(value);
						drawingContext.PushTransform(new RotateTransform(valueAngle, centerPoint.X, centerPoint.Y));
						try {
							// Create text offset
							double xOffset = 0d;
							double yOffset = 0d;

							// Create transform
							double angle = this.Angle;
							switch (textOrientation) {
								case TextOrientation.Normal:
									angle -= valueAngle;
									if (scalePlacement != ScalePlacement.Overlay) {
										Point direction = AlgorithmHelper.GetPointOnCircle(new Point(), 1d, angle);
										xOffset = Math.Abs(direction.X) * textBounds.Width / 2d + Math.Abs(direction.Y) * textBounds.Height / 2d;
										if (scalePlacement == ScalePlacement.Inside)
											xOffset *= -1d;
									}
									break;
								case TextOrientation.Rotated:
									angle += 90d;
									if (scalePlacement == ScalePlacement.Inside)
										xOffset = textBounds.Height / -2d;
									else if (scalePlacement == ScalePlacement.Outside)
										xOffset = textBounds.Height / 2d;
									break;
								case TextOrientation.RotatedAdjusted:
									angle += 90d;
									if (valueAngle > 0d && valueAngle < 180d)
										angle += 180d;
									if (scalePlacement == ScalePlacement.Inside)
										xOffset = textBounds.Height / -2d;
									else if (scalePlacement == ScalePlacement.Outside)
										xOffset = textBounds.Height / 2d;
									break;
							}

							TransformGroup textTransformGroup = new TransformGroup();
							if (angle != 0d)
								textTransformGroup.Children.Add(new RotateTransform(angle, textCenter.X, textCenter.Y));
							if (xOffset != 0d || yOffset != 0d)
								textTransformGroup.Children.Add(new TranslateTransform(xOffset, yOffset));

							drawingContext.PushTransform(textTransformGroup);
							try {
								// Mirror the text for right-to-left flow
								MatrixTransform flowTransform = null;
								if (this.FlowDirection == FlowDirection.RightToLeft)
									flowTransform = new MatrixTransform(-1d, 0d, 0d, 1d, textCenter.X * 2d, 0d);

								Geometry textGeometry = text.BuildGeometry(this.FlowDirection == FlowDirection.LeftToRight ? textBounds.TopLeft : textBounds.TopRight);

								if (this.HasDropShadow)
									ShadowHelper.DrawShadow(drawingContext, textGeometry, 2d, 2d, valueAngle + angle, flowTransform);

								if (flowTransform != null)
									drawingContext.PushTransform(flowTransform);
								try {
									drawingContext.DrawGeometry(brush, borderPen, textGeometry);
								}
								finally {
									if (flowTransform != null)
										drawingContext.Pop();
								}
							}
							finally {
								drawingContext.Pop();
							}
						}
						finally {
							drawingContext.Pop();
						}
					}
				}
			}

			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets or sets the round mode to use when rendering a tick value.
		/// </summary>
		/// <value>The round mode to use when rendering a tick value. The default is <see cref="F:RoundMode.TowardsInfinity"/>.</value>
		public RoundMode RoundMode {
			get { return (RoundMode)GetValue(RoundModeProperty); }
			set { SetValue(RoundModeProperty, value); }
		}

		/// <summary>
		/// Gets or sets a format string to be used when converting a tick value to a string.
		/// </summary>
		/// <value>A format string to be used when converting a tick value to a string. The default is an empty string.</value>
		public string TextFormat {
			get { return (string)GetValue(TextFormatProperty); }
			set { SetValue(TextFormatProperty, value); }
		}

		/// <summary>
		/// Gets or sets the text orientation used by the tick elements.
		/// </summary>
		/// <value>The text orientation used by the tick elements.</value>
		public TextOrientation TextOrientation {
			get { return (TextOrientation)GetValue(TextOrientationProperty); }
			set { SetValue(TextOrientationProperty, value); }
		}

		#region Constructors/Destructor

		/// <summary>
		/// Initializes the <see cref="CircularTickLabelBase"/> class.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		static CircularTickLabelBase() {
			
			// FontFamilyProperty
			CircularTickLabelBase.FontFamilyProperty =
				TextBlock.FontFamilyProperty.AddOwner(typeof(CircularTickLabelBase));
			
			// FontSizeProperty
			CircularTickLabelBase.FontSizeProperty =
				DependencyProperty.RegisterAttached(
					"FontSize", 
					typeof(Unit), 
					typeof(CircularTickLabelBase), 
					new FrameworkPropertyMetadata(
						Unit.Pixel(SystemFonts.MessageFontSize), 
						FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits
					),
					new ValidateValueCallback(Unit.ValidateIsPositive)
				);
			
			// FontStyleProperty
			CircularTickLabelBase.FontStyleProperty =
				TextBlock.FontStyleProperty.AddOwner(typeof(CircularTickLabelBase));
			
			// FontWeightProperty
			CircularTickLabelBase.FontWeightProperty =
				TextBlock.FontWeightProperty.AddOwner(typeof(CircularTickLabelBase));
			
			// ForegroundProperty
			CircularTickLabelBase.ForegroundProperty =
				TextBlock.ForegroundProperty.AddOwner(
					typeof(CircularTickLabelBase),
					new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender)
				);

			// RoundModeProperty
			CircularTickLabelBase.RoundModeProperty =
				DependencyProperty.Register(
					"RoundMode", 
					typeof(RoundMode), 
					typeof(CircularTickLabelBase), 
					new FrameworkPropertyMetadata(RoundMode.TowardsInfinity, FrameworkPropertyMetadataOptions.AffectsRender)
				);
			
			// TextFormatProperty
			CircularTickLabelBase.TextFormatProperty =
				DependencyProperty.Register(
					"TextFormat", 
					typeof(string), 
					typeof(CircularTickLabelBase), 
					new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender),
					new ValidateValueCallback(ValidateIsValidFormatString)
				);
			
			// TextOrientationProperty
			CircularTickLabelBase.TextOrientationProperty =
				DependencyProperty.Register(
					"TextOrientation", 
					typeof(TextOrientation), 
					typeof(CircularTickLabelBase), 
					new FrameworkPropertyMetadata(TextOrientation.Normal, FrameworkPropertyMetadataOptions.AffectsRender)
				);
		}
        #endregion

	}
}
