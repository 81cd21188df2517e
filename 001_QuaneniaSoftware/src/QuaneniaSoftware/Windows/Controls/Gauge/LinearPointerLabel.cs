/*
 * Draws a text label as a linear gauge pointer. OnRender uses Text, or formats DisplayValue
 * through GetValueText when Text is null. It sizes the text, places it beside or over the scale
 * bar according to Orientation and ScalePlacement, and shifts it along the axis by ValueExtent. It
 * then rotates the text by Angle about its own centre, mirrors it for right-to-left flow, and
 * draws an optional shadow and the outlined geometry. The dependency properties registered in the
 * static constructor supply these inputs, and every one registered here with metadata is marked
 * AffectsRender, so changing it redraws the label.
 */
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Data;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	[DesignTimeVisible(false)]
	public class LinearPointerLabel : LinearPointerBase
	{
		/// <summary>
		/// Rotation in degrees, as RotateTransform expects, about the centre of the label's bounds;
		/// defaults to 0.
		/// </summary>
		public static readonly DependencyProperty AngleProperty;
		public static readonly DependencyProperty FontFamilyProperty;
		/// <summary>
		/// A Unit rather than a double; OnRender turns it into pixels against the control's
		/// cross-axis size, ActualWidth when vertical and ActualHeight when horizontal.
		/// </summary>
		public static readonly DependencyProperty FontSizeProperty;
		public static readonly DependencyProperty FontStyleProperty;
		public static readonly DependencyProperty FontWeightProperty;
		public static readonly DependencyProperty ForegroundProperty;
		public static readonly DependencyProperty RoundModeProperty;
		/// <summary>
		/// Composite format string whose only argument, {0}, is the rounded value.
		/// </summary>
		public static readonly DependencyProperty TextFormatProperty;
		/// <summary>
		/// Null means "show the formatted value"; an empty string suppresses the label entirely.
		/// </summary>
		public static readonly DependencyProperty TextProperty;

		public double Angle
		{
			get
			{
				return (double) base.GetValue(LinearPointerLabel.AngleProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.AngleProperty, value);
			}
		}

		public FontFamily FontFamily
		{
			get
			{
				return (FontFamily) base.GetValue(LinearPointerLabel.FontFamilyProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.FontFamilyProperty, value);
			}
		}

		public Unit FontSize
		{
			get
			{
				return (Unit) base.GetValue(LinearPointerLabel.FontSizeProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.FontSizeProperty, value);
			}
		}

		public FontStyle FontStyle
		{
			get
			{
				return (FontStyle) base.GetValue(LinearPointerLabel.FontStyleProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.FontStyleProperty, value);
			}
		}

		public FontWeight FontWeight
		{
			get
			{
				return (FontWeight) base.GetValue(LinearPointerLabel.FontWeightProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.FontWeightProperty, value);
			}
		}

		public Brush Foreground
		{
			get
			{
				return (Brush) base.GetValue(LinearPointerLabel.ForegroundProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.ForegroundProperty, value);
			}
		}

		public RoundMode RoundMode
		{
			get
			{
				return (RoundMode) base.GetValue(LinearPointerLabel.RoundModeProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.RoundModeProperty, value);
			}
		}

		[Localizability(LocalizationCategory.Title)]
		public string Text
		{
			get
			{
				return (string) base.GetValue(LinearPointerLabel.TextProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.TextProperty, value);
			}
		}

		public string TextFormat
		{
			get
			{
				return (string) base.GetValue(LinearPointerLabel.TextFormatProperty);
			}
			set
			{
				base.SetValue(LinearPointerLabel.TextFormatProperty, value);
			}
		}

		/// <summary>
		/// The font, foreground and text properties reuse TextBlock's definitions through AddOwner,
		/// so they share those identifiers.
		/// </summary>
		static LinearPointerLabel()
		{
			LinearPointerLabel.AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(LinearPointerLabel), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
			LinearPointerLabel.FontFamilyProperty = TextBlock.FontFamilyProperty.AddOwner(typeof(LinearPointerLabel), null);
			// Registered as an inheriting attached property, validated as positive, and defaulting
			// to the system message font size in pixels.
			LinearPointerLabel.FontSizeProperty = DependencyProperty.RegisterAttached("FontSize", typeof(Unit), typeof(LinearPointerLabel), new FrameworkPropertyMetadata(Unit.Pixel(SystemFonts.MessageFontSize), FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsRender), new ValidateValueCallback(Unit.ValidateIsPositive));
			LinearPointerLabel.FontStyleProperty = TextBlock.FontStyleProperty.AddOwner(typeof(LinearPointerLabel), null);
			LinearPointerLabel.FontWeightProperty = TextBlock.FontWeightProperty.AddOwner(typeof(LinearPointerLabel), null);
			LinearPointerLabel.ForegroundProperty = TextBlock.ForegroundProperty.AddOwner(typeof(LinearPointerLabel), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));
			LinearPointerLabel.RoundModeProperty = DependencyProperty.Register("RoundMode", typeof(RoundMode), typeof(LinearPointerLabel), new FrameworkPropertyMetadata(RoundMode.X, FrameworkPropertyMetadataOptions.AffectsRender));
			// TextFormat values are checked by IsTextFormatValid before they are accepted.
			LinearPointerLabel.TextFormatProperty = DependencyProperty.Register("TextFormat", typeof(string), typeof(LinearPointerLabel), new FrameworkPropertyMetadata("{0}", FrameworkPropertyMetadataOptions.AffectsRender), new ValidateValueCallback(LinearPointerLabel.IsTextFormatValid));
			LinearPointerLabel.TextProperty = TextBlock.TextProperty.AddOwner(typeof(LinearPointerLabel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		}

		/// <summary>
		/// Validates a format by trial-formatting 0.0 with the current culture: "{0:F1} V" passes,
		/// while "{1}" throws FormatException because there is only one argument and is rejected.
		/// Anything that is not a string, null included, is also rejected.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		private static bool IsTextFormatValid(object value)
		{
			string format;
			if ((format = value as string) != null)
			{
				try
				{
					string.Format(CultureInfo.CurrentCulture, format, 0.0);
				}
				catch (FormatException)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rounds the value by RoundMode through MathHelper, then formats it with TextFormat under
		/// CurrentCulture. Derived classes may override this to change the displayed text.
		/// </summary>
		protected virtual string GetValueText(double value)
		{
			value = MathHelper.Round(this.RoundMode, value);
			return string.Format(CultureInfo.CurrentCulture, this.TextFormat, new object[1]
			{
                 value
            });
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (drawingContext == null)
				throw new ArgumentNullException("drawingContext");
			string text = this.Text;
			// Only null falls back to the value text, so an explicit empty Text hides the label
			// even while the value changes.
			if (text == null)
				text = this.GetValueText(this.DisplayValue);
			if (string.IsNullOrEmpty(text))
			{
				base.OnRender(drawingContext);
				return;
			}
			Point center = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
			double angle = this.Angle;
			FontFamily fontFamily = this.FontFamily;
			Unit fontSize = this.FontSize;
			// Font size is resolved against the cross-axis dimension, so a relative Unit scales
			// with the gauge's thickness.
			double pixels = fontSize.GetPixels(Orientation.Vertical == this.Orientation ? this.ActualWidth : this.ActualHeight);
			FontStyle fontStyle = this.FontStyle;
			FontWeight fontWeight = this.FontWeight;
			Brush brush = this.Foreground;
			// A non-positive size returns before base.OnRender is called, unlike the empty-text
			// case above.
			if (pixels <= 0.0)
				return;
			Pen pen = null;
			// A border is drawn only when both a brush and a non-zero width are set.
			if (this.BorderBrush != null && 0.0 != this.BorderWidth)
			{
				pen = new Pen()
				{
					Brush = this.BorderBrush,
					DashStyle = this.BorderDashStyle,
					Thickness = this.BorderWidth
				};
			}
			Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
			FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, this.FlowDirection, typeface, pixels, brush);
			Rect bounds = Rect.Empty;
			if (Orientation.Horizontal == this.Orientation)
			{
				// Centres the text on the start of the scale bar. With ActualWidth 200,
				// ScaleBarExtent 160 and text width 20: 100 - 80 - 10 = 10, so the text spans 10
				// to 30 around x = 20. ValueExtent later moves it along the bar.
				double labelLeft = center.X - this.ScaleBarExtent / 2 - formattedText.Width / 2;
				// The fontSize local is reused to hold ScaleOffset; font pixels were already taken
				// above.
				fontSize = this.ScaleOffset;
				double scaleOffsetPixels = fontSize.GetPixels(this.ActualHeight);
				switch (this.ScalePlacement)
				{
					// Inside puts the label below the bar, Outside above it, and Overlay centres
					// it on the bar raised by the offset.
					case QuaneniaSoftware.Windows.Controls.Gauge.ScalePlacement.Inside:
						bounds = new Rect(labelLeft, center.Y + this.ScaleBarAscent / 2 + scaleOffsetPixels, formattedText.Width, formattedText.Height);
						break;
					case QuaneniaSoftware.Windows.Controls.Gauge.ScalePlacement.Outside:
						bounds = new Rect(labelLeft, center.Y - this.ScaleBarAscent / 2 - formattedText.Height - scaleOffsetPixels, formattedText.Width, formattedText.Height);
						break;
					case QuaneniaSoftware.Windows.Controls.Gauge.ScalePlacement.Overlay:
						bounds = new Rect(labelLeft, center.Y - formattedText.Height / 2 - scaleOffsetPixels, formattedText.Width, formattedText.Height);
						break;
				}
			}
			else
			{
				// Vertical gauges start at the bottom end of the bar, centre.Y + extent / 2, with
				// the text centred vertically on it.
				double labelTop = center.Y + this.ScaleBarExtent / 2 - formattedText.Height / 2;
				fontSize = this.ScaleOffset;
				double scaleOffsetPixels = fontSize.GetPixels(this.ActualWidth);
				switch (this.ScalePlacement)
				{
					// Inside puts the label left of the bar, Outside right of it, and Overlay
					// centres it moved right by the offset.
					case QuaneniaSoftware.Windows.Controls.Gauge.ScalePlacement.Inside:
						bounds = new Rect(center.X - this.ScaleBarAscent / 2 - formattedText.Width - scaleOffsetPixels, labelTop, formattedText.Width, formattedText.Height);
						break;
					case QuaneniaSoftware.Windows.Controls.Gauge.ScalePlacement.Outside:
						bounds = new Rect(center.X + this.ScaleBarAscent / 2 + scaleOffsetPixels, labelTop, formattedText.Width, formattedText.Height);
						break;
					case QuaneniaSoftware.Windows.Controls.Gauge.ScalePlacement.Overlay:
						bounds = new Rect(center.X - formattedText.Width / 2 + scaleOffsetPixels, labelTop, formattedText.Width, formattedText.Height);
						break;
				}
			}
			// The centre of the bounds is the pivot for rotation and the mirror axis for
			// right-to-left text.
			Point point = new Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);
			double valueExtent = this.ValueExtent;
			// Vertical values grow upward, hence the negative Y translation.
			if (Orientation.Horizontal == this.Orientation)
				drawingContext.PushTransform(new TranslateTransform(valueExtent, 0.0));
			else
				drawingContext.PushTransform(new TranslateTransform(0.0, -valueExtent));
			try
			{
				drawingContext.PushTransform(new RotateTransform(angle, point.X, point.Y));
				try
				{
					MatrixTransform matrixTransform = null;
					// The matrix maps x to 2·point.X − x, mirroring about the label centre: with
					// point.X = 50, x = 40 becomes 60.
					if (System.Windows.FlowDirection.RightToLeft == this.FlowDirection)
						matrixTransform = new MatrixTransform(-1.0, 0.0, 0.0, 1.0, point.X * 2, 0.0);
					// Right-to-left text is built from the top-right corner so that, after
					// mirroring, it lands inside the same bounds.
					Geometry geometry = formattedText.BuildGeometry(System.Windows.FlowDirection.LeftToRight == this.FlowDirection ? bounds.TopLeft : bounds.TopRight);
					// The shadow is drawn first, offset by 2,2, so the text covers it. It receives
					// the angle and mirror so that it follows the same placement.
					if (this.HasDropShadow)
						ShadowHelper.DrawGeometryShadow(drawingContext, geometry, 2.0, 2.0, angle, matrixTransform);
					if (matrixTransform != null)
						drawingContext.PushTransform(matrixTransform);
					try
					{
						drawingContext.DrawGeometry(brush, pen, geometry);
					}
					finally
					{
						// Each Push is matched by a Pop in a finally block, in reverse order, so
						// the drawing context stays balanced even if drawing throws.
						if (matrixTransform != null)
							drawingContext.Pop();
					}
				}
				finally
				{
					drawingContext.Pop();
				}
			}
			finally
			{
				drawingContext.Pop();
			}
			// Base rendering runs after the label, outside all pushed transforms.
			base.OnRender(drawingContext);
		}
	}
}
