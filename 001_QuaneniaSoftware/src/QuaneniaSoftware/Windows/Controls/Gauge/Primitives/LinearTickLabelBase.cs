using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
using QuaneniaSoftware.Windows.Data;

namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives
{
	/// <summary>
	/// Provides a base class for linear tick label elements.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class LinearTickLabelBase : LinearTickBase
	{

		// Fields
		public static readonly DependencyProperty FontFamilyProperty;
		public static readonly DependencyProperty FontSizeProperty;
		public static readonly DependencyProperty FontStyleProperty;
		public static readonly DependencyProperty FontWeightProperty;
		public static readonly DependencyProperty ForegroundProperty;
		public static readonly DependencyProperty RoundModeProperty;
		public static readonly DependencyProperty TextFormatProperty;

		/// <summary>
		/// Gets the labels' values.
		/// </summary>
		/// <returns>
		/// The labels' values.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		protected abstract DoubleCollection GetValues();

		/// <summary>
		/// Gets or sets the gauge's font family.
		/// </summary>
		/// <value>
		/// The gauge's font family. The default value is the value of <see cref="P:System.Windows.SystemFonts.MessageFontFamily" />.
		/// </value>
		public FontFamily FontFamily
		{
			get
			{
				return (FontFamily)base.GetValue(LinearTickLabelBase.FontFamilyProperty);
			}
			set
			{
				base.SetValue(LinearTickLabelBase.FontFamilyProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the gauge's font size.
		/// </summary>
		/// <value>
		/// The gauge's font size. The default value is the value of <see cref="P:System.Windows.SystemFonts.MessageFontSize" />.
		/// </value>
		public Unit FontSize
		{
			get
			{
				return (Unit)base.GetValue(LinearTickLabelBase.FontSizeProperty);
			}
			set
			{
				base.SetValue(LinearTickLabelBase.FontSizeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the gauge's font style.
		/// </summary>
		/// <value>
		/// The gauge's font style. The default value is <see cref="F:System.Windows.FontStyles.Normal" />.
		/// </value>
		public FontStyle FontStyle
		{
			get
			{
				return (FontStyle)base.GetValue(LinearTickLabelBase.FontStyleProperty);
			}
			set
			{
				base.SetValue(LinearTickLabelBase.FontStyleProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the gauge's font weight.
		/// </summary>
		/// <value>
		/// The gauge's font weight. The default value is <see cref="F:System.Windows.FontWeights.Normal" />.
		/// </value>
		public FontWeight FontWeight
		{
			get
			{
				return (FontWeight)base.GetValue(LinearTickLabelBase.FontWeightProperty);
			}
			set
			{
				base.SetValue(LinearTickLabelBase.FontWeightProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the gauge's label font color.
		/// </summary>
		/// <value>
		/// The gauge's label font color. The default value is white smoke.
		/// </value>
		public Brush Foreground
		{
			get
			{
				return (Brush)base.GetValue(LinearTickLabelBase.ForegroundProperty);
			}
			set
			{
				base.SetValue(LinearTickLabelBase.ForegroundProperty, value);
			}
		}

		/// <summary>
		/// Gets the value text for the specified value.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>
		/// The value text for the specified value.
		/// </returns>
		protected virtual string GetValueText(double value)
		{
			value = MathHelper.Round(this.RoundMode, value);
			return string.Format(CultureInfo.CurrentCulture, this.TextFormat, value);
		}

		/// <summary>
		/// Draws the content of a <see cref="T:System.Windows.Media.DrawingContext" /> object during the render pass of a <see cref="T:System.Windows.Controls.Panel" /> element.
		/// </summary>
		/// <param name="drawingContext">The <see cref="T:System.Windows.Media.DrawingContext" /> object to draw.</param>
		/// <exception cref="T:System.ArgumentNullException">drawingContext is <see langword="null" />.</exception>
		protected override void OnRender(DrawingContext drawingContext)
		{
			if (drawingContext == null)
			{
				throw new ArgumentNullException(nameof(drawingContext));
			}
			LinearTickLabelBase linearTickLabelBase = this;
			Point center = new Point(linearTickLabelBase.ActualWidth / 2.0, linearTickLabelBase.ActualHeight / 2.0);
			double angle = linearTickLabelBase.Angle;
			FontFamily fontFamily = linearTickLabelBase.FontFamily;
			Unit fontSize = linearTickLabelBase.FontSize;
			double fontReference = (double)((Orientation == Orientation.Vertical) ? ActualWidth : ActualHeight);
			double fontPixels = fontSize.GetPixels(fontReference);
			FontStyle fontStyle = linearTickLabelBase.FontStyle;
			FontWeight fontWeight = linearTickLabelBase.FontWeight;
			Brush foreground = linearTickLabelBase.Foreground;
			if (fontPixels <= 0.0)
			{
				return;
			}
			DoubleCollection doubleCollection = linearTickLabelBase.GetValues();
			Pen pen = null;
			if (linearTickLabelBase.BorderBrush != null && linearTickLabelBase.BorderWidth != 0.0)
			{
				pen = new Pen();
				pen.Brush = linearTickLabelBase.BorderBrush;
				pen.DashStyle = linearTickLabelBase.BorderDashStyle;
				pen.Thickness = linearTickLabelBase.BorderWidth;
			}
			if (doubleCollection != null)
			{
				foreach (double value in doubleCollection)
				{
				    FormattedText formattedText = null;
				    var valueText = linearTickLabelBase.GetValueText(value);
					if (!string.IsNullOrEmpty(valueText))
					{
						Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
						formattedText = new FormattedText(valueText, CultureInfo.CurrentUICulture, FlowDirection, typeface, fontPixels, foreground);
					}
					else
					{
						continue;
					}
					Rect rect;
					if (linearTickLabelBase.Orientation == Orientation.Horizontal)
					{
						double left = center.X - linearTickLabelBase.ScaleBarExtent / 2.0 - formattedText.Width / 2.0;
						Unit scaleOffset = linearTickLabelBase.ScaleOffset;
						double pixels = scaleOffset.GetPixels(linearTickLabelBase.ActualHeight);
						ScalePlacement scalePlacement = linearTickLabelBase.ScalePlacement;
						switch (scalePlacement)
						{
						case ScalePlacement.Inside:
							rect = new Rect(left, center.Y + linearTickLabelBase.ScaleBarAscent / 2.0 + pixels, formattedText.Width, formattedText.Height);
							break;
						case ScalePlacement.Outside:
							rect = new Rect(left, center.Y - linearTickLabelBase.ScaleBarAscent / 2.0 - formattedText.Height - pixels, formattedText.Width, formattedText.Height);
							break;
						case ScalePlacement.Overlay:
							rect = new Rect(left, center.Y - formattedText.Height / 2.0 - pixels, formattedText.Width, formattedText.Height);
							break;
						default:
							rect = Rect.Empty;
							break;
						}
					}
					else
					{
						double top = center.Y + linearTickLabelBase.ScaleBarExtent / 2.0 - formattedText.Height / 2.0;
						Unit scaleOffset = linearTickLabelBase.ScaleOffset;
						double pixels = scaleOffset.GetPixels(linearTickLabelBase.ActualWidth);
						ScalePlacement scalePlacement = linearTickLabelBase.ScalePlacement;
						switch (scalePlacement)
						{
						case ScalePlacement.Inside:
							rect = new Rect(center.X - linearTickLabelBase.ScaleBarAscent / 2.0 - formattedText.Width - pixels, top, formattedText.Width, formattedText.Height);
							break;
						case ScalePlacement.Outside:
							rect = new Rect(center.X + linearTickLabelBase.ScaleBarAscent / 2.0 + pixels, top, formattedText.Width, formattedText.Height);
							break;
						case ScalePlacement.Overlay:
							rect = new Rect(center.X - formattedText.Width / 2.0 + pixels, top, formattedText.Width, formattedText.Height);
							break;
						default:
							rect = Rect.Empty;
							break;
						}
					}
					Point labelCenter = new Point(rect.Left + rect.Width / 2.0, rect.Top + rect.Height / 2.0);
					double extent = linearTickLabelBase.CalculateExtent(value);
					drawingContext.PushTransform(new TranslateTransform(linearTickLabelBase.Orientation == Orientation.Horizontal ? extent : 0, linearTickLabelBase.Orientation == Orientation.Vertical ? -extent : 0));
					try
					{
						drawingContext.PushTransform(new RotateTransform(angle, labelCenter.X, labelCenter.Y));
						try
						{
							MatrixTransform flip = null;
							if (linearTickLabelBase.FlowDirection == FlowDirection.RightToLeft)
							{
								flip = new MatrixTransform(-1.0, 0.0, 0.0, 1.0, labelCenter.X * 2.0, 0.0);
							}
							Geometry geometry = formattedText.BuildGeometry(linearTickLabelBase.FlowDirection == FlowDirection.LeftToRight ? rect.TopLeft : rect.TopRight);
							if (linearTickLabelBase.HasDropShadow)
							{
								ShadowHelper.Create(drawingContext, geometry, 2.0, 2.0, angle, flip);
							}
							if (flip != null)
								drawingContext.PushTransform(flip);
							try
							{
								drawingContext.DrawGeometry(foreground, pen, geometry);
							}
							finally
							{
								if (flip != null)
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
				}
			}
			base.OnRender(drawingContext);
		}

		/// <summary>
		/// Gets or sets the gauge's round mode.
		/// </summary>
		/// <value>
		/// The gauge's round mode. The default value is <see cref="F:RoundMode.RoundSignificantDigits" />.
		/// </value>
		public RoundMode RoundMode
		{
			get
			{
				return (RoundMode)base.GetValue(LinearTickLabelBase.RoundModeProperty);
			}
			set
			{
				base.SetValue(LinearTickLabelBase.RoundModeProperty, value);
			}
		}

		/// <summary>
		/// Gets or sets the gauge's tick text format.
		/// </summary>
		/// <value>
		/// The gauge's tick text format. The default value is "{0}".
		/// </value>
		public string TextFormat
		{
			get
			{
				return (string)base.GetValue(LinearTickLabelBase.TextFormatProperty);
			}
			set
			{
				base.SetValue(LinearTickLabelBase.TextFormatProperty, value);
			}
		}

		static LinearTickLabelBase()
		{
		    LinearTickLabelBase.FontFamilyProperty = CircularTickLabelBase.FontFamilyProperty.AddOwner(typeof(LinearTickLabelBase));
			LinearTickLabelBase.FontSizeProperty = CircularTickLabelBase.FontSizeProperty.AddOwner(typeof(LinearTickLabelBase), 
			    new FrameworkPropertyMetadata(Unit.Pixel(SystemFonts.MessageFontSize), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
			LinearTickLabelBase.FontStyleProperty = CircularTickLabelBase.FontStyleProperty.AddOwner(typeof(LinearTickLabelBase));
			LinearTickLabelBase.FontWeightProperty = CircularTickLabelBase.FontWeightProperty.AddOwner(typeof(LinearTickLabelBase));
			LinearTickLabelBase.ForegroundProperty = CircularTickLabelBase.ForegroundProperty.AddOwner(typeof(LinearTickLabelBase), 
			    new FrameworkPropertyMetadata(Brushes.WhiteSmoke, FrameworkPropertyMetadataOptions.AffectsRender));
			LinearTickLabelBase.RoundModeProperty = CircularTickLabelBase.RoundModeProperty.AddOwner(typeof(LinearTickLabelBase), 
			    new FrameworkPropertyMetadata(RoundMode.RoundSignificantDigits, FrameworkPropertyMetadataOptions.AffectsRender));
			LinearTickLabelBase.TextFormatProperty = CircularTickLabelBase.TextFormatProperty.AddOwner(typeof(LinearTickLabelBase), new FrameworkPropertyMetadata("{0}", FrameworkPropertyMetadataOptions.AffectsRender));
		}
	}
}
