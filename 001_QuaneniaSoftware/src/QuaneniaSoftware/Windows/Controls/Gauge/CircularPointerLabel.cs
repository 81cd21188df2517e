namespace QuaneniaSoftware.Windows.Controls.Gauge
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
	using QuaneniaSoftware.Windows.Data;

	/// <summary>
	/// Represents a label indicator on a <see cref="CircularScale"/>.
	/// </summary>
	[DesignTimeVisible(false)]
	public class CircularPointerLabel : CircularPointerBase
	{
		
		/// <summary>
		/// Identifies the <see cref="FontFamily"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontFamilyProperty;
		
		/// <summary>
		/// Identifies the <see cref="FontSize"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontSizeProperty;
		
		/// <summary>
		/// Identifies the <see cref="FontStyle"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontStyleProperty;
		
		/// <summary>
		/// Identifies the <see cref="FontWeight"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty FontWeightProperty;
		
		/// <summary>
		/// Identifies the <see cref="Foreground"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty ForegroundProperty;
		
		/// <summary>
		/// Identifies the <see cref="RoundMode"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RoundModeProperty;
		
		/// <summary>
		/// Identifies the <see cref="TextFormat"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextFormatProperty;
		
		/// <summary>
		/// Identifies the <see cref="TextOrientation"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextOrientationProperty;
		
		/// <summary>
		/// Identifies the <see cref="Text"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty TextProperty;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CircularPointerLabel"/> class.
		/// </summary>
		public CircularPointerLabel()
		{
		}
		static CircularPointerLabel()
		{
			FontFamilyProperty=TextBlock.FontFamilyProperty.AddOwner(typeof(CircularPointerLabel));
			FontSizeProperty=DependencyProperty.RegisterAttached("",
				typeof(Unit),typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata(Unit.Pixel(SystemFonts.MessageFontSize),
				FrameworkPropertyMetadataOptions.AffectsRender|
				FrameworkPropertyMetadataOptions.Inherits),new ValidateValueCallback(Unit.ValidateIsPositive));
			FontStyleProperty=TextBlock.FontStyleProperty.AddOwner(typeof(CircularPointerLabel));
			FontWeightProperty=TextBlock.FontWeightProperty.AddOwner(typeof(CircularPointerLabel));
			ForegroundProperty=TextBlock.ForegroundProperty.AddOwner(typeof(CircularPointerLabel),new
				FrameworkPropertyMetadata(Brushes.WhiteSmoke,FrameworkPropertyMetadataOptions.AffectsRender));
			RoundModeProperty=DependencyProperty.Register("",
				typeof(RoundMode),typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata(RoundMode.Round7,
				FrameworkPropertyMetadataOptions.AffectsRender));
			TextFormatProperty=DependencyProperty.Register("",
				typeof(string),typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata("",
				FrameworkPropertyMetadataOptions.AffectsRender),IsValidTextFormat);
			TextOrientationProperty=DependencyProperty.Register("",
				typeof(TextOrientation),typeof(CircularPointerLabel),
				new FrameworkPropertyMetadata(TextOrientation.Normal,
				FrameworkPropertyMetadataOptions.AffectsRender));
			TextProperty=TextBlock.TextProperty.AddOwner(typeof(CircularPointerLabel),new FrameworkPropertyMetadata(null,
				FrameworkPropertyMetadataOptions.AffectsRender));
		}
		/// <summary>
		/// Gets or sets the first preferred font family name.
		/// </summary>
		public FontFamily FontFamily {
			#region User
			get {
				return(FontFamily)GetValue(FontFamilyProperty);
			}
			set{
				SetValue(FontFamilyProperty,value);
			}
			#endregion
		}
		[SuppressMessage("Microsoft.Usage","CA1806:DoNotIgnoreMethodResults")]
		static bool IsValidTextFormat(object value)
		{
			string format=value as string;
			if(format==null)
				return false;
			try{
				string.Format(CultureInfo.CurrentCulture,format,0d);
			}
			catch(FormatException){
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Gets or sets a value that determines base size of text displayed by the element.
		/// </summary>
		public Unit FontSize {
			#region User
			get{
				return(Unit)GetValue(FontSizeProperty);
			}
			set{
				SetValue(FontSizeProperty,value);
			}
			#endregion
		}
		
		/// <summary>
		/// Gets or sets a value that determines the font style.
		/// </summary>
		public FontStyle FontStyle {
			#region User
			get {
				return(FontStyle)GetValue(FontStyleProperty);
			}
			set{
				SetValue(FontStyleProperty,value);
			}
			#endregion
		}
		
		/// <summary>
		/// Gets or sets the degree to which a font is condensed or expanded on the screen.
		/// </summary>
		public FontWeight FontWeight {
			#region User
			get {
				return(FontWeight)GetValue(FontWeightProperty);
			}
			set{SetValue(FontWeightProperty,value);
			}
			#endregion
		}
		
		/// <summary>
		/// Gets or sets a brush that describes the color and pattern of the element's
		/// foreground.
		/// </summary>
		public Brush Foreground {
			#region User
			get {
				return(Brush)GetValue(ForegroundProperty);
			}
			set{
				SetValue(ForegroundProperty,value);
			}
			#endregion
		}
		
		/// <summary>
		/// Gets the label value text.
		/// </summary>
		/// <param name="value">The value.</param>
		protected virtual string GetValueText(double value)
		{
			value=MathHelper.Round(RoundMode,value);
			return string.Format(CultureInfo.CurrentCulture,TextFormat,value);
		}
		
		/// <summary>
		/// When overridden in a derived class, participates in rendering operations that
		/// are directed by the layout system.
		/// </summary>
		/// <param name="drawingContext">
		/// The drawing instructions for a specific element. This context is provided to
		/// the layout system.
		/// </param>
		[SuppressMessage("Microsoft.Maintainability","CA1502:AvoidExcessiveComplexity")]
		protected override void OnRender(DrawingContext drawingContext)
		{
			if(drawingContext==null)
				throw new ArgumentNullException("");

			string text=Text;
			if(text==null)
				text=GetValueText(DisplayValue);

			if(!string.IsNullOrEmpty(text))
			{
				Point center=new Point(ActualWidth/2d,ActualHeight/2d);
				FontFamily fontFamily=FontFamily;
				double fontSize=FontSize.GetPixels(Radius);
				FontStyle fontStyle=FontStyle;
				FontWeight fontWeight=FontWeight;
				Brush foreground=Foreground;
				TextOrientation textOrientation=this.TextOrientation;
				if(fontSize<=0d)
					return;

				Pen pen=null;
				if(BorderBrush!=null&&BorderWidth!=0d)
				{
					pen=new Pen();
					pen.Brush=BorderBrush;
					pen.DashStyle=BorderDashStyle;
					pen.Thickness=BorderWidth;
				}

				Typeface tf=new Typeface(fontFamily,fontStyle,fontWeight,FontStretches.Normal);
				FormattedText formattedText=new FormattedText(text,CultureInfo.CurrentUICulture,
					FlowDirection,tf,fontSize,foreground);
				Rect rect=Rect.Empty;
				double scaleOffset=ScaleOffset.GetPixels(Radius);
				switch(this.ScalePlacement)
				{
					case ScalePlacement.Inside:
						rect=new Rect(center.X+Radius-ScaleBarExtent-formattedText.Width/2d-scaleOffset,
							center.Y-formattedText.Height/2d,formattedText.Width,formattedText.Height);
						break;
					case ScalePlacement.Outside:
						rect=new Rect(center.X+Radius-formattedText.Width/2d+scaleOffset,
							center.Y-formattedText.Height/2d,formattedText.Width,formattedText.Height);
						break;
					case ScalePlacement.Overlay:
						rect=new Rect(center.X+Radius-ScaleBarExtent/2d-formattedText.Width/2d+scaleOffset,
							center.Y-formattedText.Height/2d,formattedText.Width,formattedText.Height);
						break;
				}

				Point origin=new Point(rect.Left+rect.Width/2d,rect.Top+rect.Height/2d);
				double rotateAngle=ValueAngle+StartAngle;
				drawingContext.PushTransform(new RotateTransform(rotateAngle,
					center.X,
					center.Y));
				try
				{
					double offsetX=0d;
					double offsetY=0d;
					double textAngle=0d;
					switch(textOrientation)
					{
						case TextOrientation.Normal:
							textAngle-=rotateAngle;
							if(ScalePlacement.Overlay!=this.ScalePlacement)
							{
								Point direction=AlgorithmHelper.GetPointOnCircle(new Point(),1d,textAngle);
								offsetX=Math.Abs(direction.X)*rect.Width/2d+Math.Abs(direction.Y)*rect.Height/2d;
								if(ScalePlacement.Inside==this.ScalePlacement)
									offsetX*=-1d;
							}
							break;
						case TextOrientation.Rotated:
							textAngle+=90d;
							if(ScalePlacement.Inside==this.ScalePlacement)
								offsetX=rect.Height/-2d;
							else if(ScalePlacement.Outside==this.ScalePlacement)
								offsetX=rect.Height/2d;
							break;
						case TextOrientation.RotatedAdjusted:
							textAngle+=90d;
							if(rotateAngle>0d&&rotateAngle<180d)
								textAngle+=180d;
							if(ScalePlacement.Inside==this.ScalePlacement)
								offsetX=rect.Height/-2d;
							else if(ScalePlacement.Outside==this.ScalePlacement)
								offsetX=rect.Height/2d;
							break;
					}

					TransformGroup transformGroup=new TransformGroup();
					if(textAngle!=0d)
						transformGroup.Children.Add(new RotateTransform(textAngle,
							origin.X,
							origin.Y));
					if(offsetX!=0d||offsetY!=0d)
						transformGroup.Children.Add(new TranslateTransform(offsetX,
							offsetY));
					drawingContext.PushTransform(transformGroup);
					try
					{
						MatrixTransform mirrorTransform=null;
						if(FlowDirection.RightToLeft==FlowDirection)
							mirrorTransform=new MatrixTransform(-1d,0d,0d,1d,origin.X*2d,0d);

						Geometry geometry=formattedText.BuildGeometry(
							FlowDirection==FlowDirection.LeftToRight?rect.TopLeft:rect.TopRight);
						if(HasDropShadow)
							ShadowHelper.DrawDropShadow(drawingContext,geometry,2d,2d,rotateAngle+textAngle,mirrorTransform);

						if(mirrorTransform!=null)
							drawingContext.PushTransform(mirrorTransform);
						try
						{
							drawingContext.DrawGeometry(foreground,pen,geometry);
						}
						finally
						{
							if(mirrorTransform!=null)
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
			base.OnRender(drawingContext);
		}
		
		/// <summary>
		/// Gets or sets a value that determines the rounding mode used before formatting
		/// the <see cref="DisplayValue"/> as a <see cref="String"/>.
		/// </summary>
		public RoundMode RoundMode {
			#region User
			get
			{
				return(RoundMode)GetValue(RoundModeProperty);
			}
			set{
				SetValue(RoundModeProperty,value);
			}
			#endregion
		}
		
		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <remarks>
		/// For details, see the Remarks section of the <see cref="TextBlock.TextProperty"/>
		/// <see cref="DependencyProperty"/>.
		/// </remarks>
		[Localizability(LocalizationCategory.Title)]
		public string Text {
			#region User
			get{
				return(string)GetValue(TextProperty);
			}
			set{SetValue(TextProperty,value);
			}
			#endregion
		}
		
		/// <summary>
		/// Gets or sets a value that determines the format used when the <see cref="DisplayValue"/>
		/// is converted to a <see cref="String"/>.
		/// </summary>
		public string TextFormat {
			#region User
			get{
				return(string)GetValue(TextFormatProperty);
			}
			set{
				SetValue(TextFormatProperty,value);
			}
			#endregion
		}
		
		/// <summary>
		/// Gets or sets a value that determines the text orientation relative to the scale.
		/// </summary>
		public TextOrientation TextOrientation {
			#region User
			get {
				return(TextOrientation)GetValue(TextOrientationProperty);
			}
			set {
				SetValue(TextOrientationProperty,value);
			}
			#endregion
		}
	}
}
