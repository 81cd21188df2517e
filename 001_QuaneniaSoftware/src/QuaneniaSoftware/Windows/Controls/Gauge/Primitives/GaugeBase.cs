/*
 * Base class for gauge controls that places child elements at coordinates measured from a chosen
 * anchor point of the gauge. Children go into Items and are given attached Origin, X and Y values.
 * MeasureOverride measures each child at infinite size, and ArrangeOverride places it at the point
 * that GetLocation computes from those values, the gauge size and the child's alignment. When the
 * render size changes, UpdateUnitBases copies the actual size into UnitBaseX and UnitBaseY, which
 * GetLocation uses to convert X and Y to pixels. A token object is created when the gauge loads
 * and disposed when it unloads; ShowAboutWindow and nothing else uses it.
 */
#define CODE_ANALYSIS
namespace QuaneniaSoftware.Windows.Controls.Gauge.Primitives {
	/// <summary>
	/// XAML content placed inside a gauge element is added to Items.
	/// </summary>
	[System.Windows.Markup.ContentProperty("Items")]
	[System.ComponentModel.DesignTimeVisible(false)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	
	public abstract class GaugeBase : GaugeElement {
		
		/// <summary>
		/// Holds the positioned children; it is created once in the constructor and never replaced,
		/// so Items always returns the same instance.
		/// </summary>
		private QuaneniaSoftware.Windows.LogicalChildrenCollection<System.Windows.UIElement> items;
		/// <summary>
		/// Null until Loaded fires and set back to null on Unloaded, so ShowAboutWindow does
		/// nothing while the gauge is not loaded.
		/// </summary>
		private QuaneniaSoftware.Products.QuaneniaLicenseToken licenseToken;
		
		/// <summary>
		/// Read-only keys: only this class and subclasses can set UnitBaseX and UnitBaseY, through
		/// the protected setters.
		/// </summary>
		private static readonly System.Windows.DependencyPropertyKey UnitBaseXPropertyKey;
		
		private static readonly System.Windows.DependencyPropertyKey UnitBaseYPropertyKey;
		
		public static readonly System.Windows.DependencyProperty BackgroundProperty;
		
		public static readonly System.Windows.DependencyProperty IsBackgroundEffectEnabledProperty;
		
		public static readonly System.Windows.DependencyProperty IsRimEffectEnabledProperty;
		
		public static readonly System.Windows.DependencyProperty OriginProperty;
		
		public static readonly System.Windows.DependencyProperty RimBrushProperty;
		
		public static readonly System.Windows.DependencyProperty UnitBaseXProperty;
		
		public static readonly System.Windows.DependencyProperty UnitBaseYProperty;
		
		public static readonly System.Windows.DependencyProperty XProperty;
		
		
		public static readonly System.Windows.DependencyProperty YProperty;
		
		
		/// <summary>
		/// UnitBaseX and UnitBaseY must be registered before their public DependencyProperty fields
		/// are read from the keys further down. Origin, X and Y are attached properties: any child
		/// of a gauge can carry them, and a change calls back into the gauge above that child.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static GaugeBase() {
			UnitBaseXPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly("UnitBaseX", typeof(System.Double), typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(0.0, System.Windows.FrameworkPropertyMetadataOptions.AffectsArrange | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender));
			UnitBaseYPropertyKey = System.Windows.DependencyProperty.RegisterReadOnly("UnitBaseY", typeof(System.Double), typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(0.0, System.Windows.FrameworkPropertyMetadataOptions.AffectsArrange | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender));
			
			// Reuses Control.Background for this type, with gray as the default brush.
			BackgroundProperty = System.Windows.Controls.Control.BackgroundProperty.AddOwner(typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(System.Windows.Media.Brushes.Gray, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender));
			IsBackgroundEffectEnabledProperty = System.Windows.DependencyProperty.Register("IsBackgroundEffectEnabled", typeof(System.Boolean), typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(true, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender));
			IsRimEffectEnabledProperty = System.Windows.DependencyProperty.Register("IsRimEffectEnabled", typeof(System.Boolean), typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(true, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender));
			OriginProperty = System.Windows.DependencyProperty.RegisterAttached("Origin", typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CoordinateOrigin), typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(CoordinateOrigin.Center, System.Windows.FrameworkPropertyMetadataOptions.AffectsArrange | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnOriginPropertyChanged)));
			RimBrushProperty = System.Windows.DependencyProperty.Register("RimBrush", typeof(System.Windows.Media.Brush), typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(System.Windows.Media.Brushes.DarkGray, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender));
			UnitBaseXProperty = UnitBaseXPropertyKey.DependencyProperty;
			UnitBaseYProperty = UnitBaseYPropertyKey.DependencyProperty;
			XProperty = System.Windows.DependencyProperty.RegisterAttached("X", typeof(QuaneniaSoftware.Windows.Unit), typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(QuaneniaSoftware.Windows.Unit.Pixel(0d), System.Windows.FrameworkPropertyMetadataOptions.AffectsArrange | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnXPropertyChanged)));
			YProperty = System.Windows.DependencyProperty.RegisterAttached("Y", typeof(QuaneniaSoftware.Windows.Unit), typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(QuaneniaSoftware.Windows.Unit.Pixel(0d), System.Windows.FrameworkPropertyMetadataOptions.AffectsArrange | System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new System.Windows.PropertyChangedCallback(OnYPropertyChanged)));
			
			// Gauges clip to their bounds by default, so a child placed partly outside the gauge
			// is cut off at the edge.
			System.Windows.UIElement.ClipToBoundsProperty.OverrideMetadata(typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase), new System.Windows.FrameworkPropertyMetadata(true));
		}
		
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected GaugeBase() {
			this.items = new QuaneniaSoftware.Windows.LogicalChildrenCollection<System.Windows.UIElement>(this, true);
			this.AddHandler(System.Windows.FrameworkElement.LoadedEvent, new System.Windows.RoutedEventHandler(OnLoaded));
			this.AddHandler(System.Windows.FrameworkElement.UnloadedEvent, new System.Windows.RoutedEventHandler(OnUnloaded));
		}
		
		/// <summary>
		/// A new token is created each time the gauge loads; OnUnloaded disposes it, so a gauge
		/// that is unloaded and loaded again holds at most one token at a time.
		/// </summary>
		private void OnLoaded(System.Object sender, System.Windows.RoutedEventArgs e) {
			this.licenseToken = new QuaneniaSoftware.Products.Gauge.GaugeLicenseToken(this);
		}
		
		/// <summary>
		/// Origin, X and Y are set on child elements, so the change handler finds the GaugeBase
		/// above the element and invalidates its measure, which leads to a fresh arrange. If the
		/// element is not inside a gauge, nothing happens.
		/// </summary>
		private static void OnOriginPropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e) {
			System.Windows.UIElement element;
			QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase gauge;
			element = (System.Windows.UIElement)(obj);
			if (element == null) return;
			gauge = QuaneniaSoftware.Windows.Media.VisualTreeHelperExtended.GetAncestor(element, typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase)) as QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase;
			if (gauge == null) return;
			gauge.InvalidateMeasure();
		}
		
		private void OnUnloaded(System.Object sender, System.Windows.RoutedEventArgs e) {
			if (this.licenseToken != null) {
				this.licenseToken.Dispose();
				this.licenseToken = null;
			}
		}
		
		/// <summary>
		/// Uses the same ancestor lookup as the Origin handler, so changing X on a child re-lays
		/// out the gauge that contains it.
		/// </summary>
		private static void OnXPropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e) {
			System.Windows.UIElement element;
			QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase gauge;
			element = (System.Windows.UIElement)(obj);
			if (element == null) return;
			gauge = QuaneniaSoftware.Windows.Media.VisualTreeHelperExtended.GetAncestor(element, typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase)) as QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase;
			if (gauge == null) return;
			gauge.InvalidateMeasure();
		}
		
		
		private static void OnYPropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e) {
			System.Windows.UIElement element;
			QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase gauge;
			element = (System.Windows.UIElement)(obj);
			if (element == null) return;
			gauge = QuaneniaSoftware.Windows.Media.VisualTreeHelperExtended.GetAncestor(element, typeof(QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase)) as QuaneniaSoftware.Windows.Controls.Gauge.Primitives.GaugeBase;
			if (gauge == null) return;
			gauge.InvalidateMeasure();
		}
		
		/// <summary>
		/// Each non-null child is arranged at its DesiredSize, which MeasureOverride produced, at
		/// the top-left point from GetLocation. Arranging before measuring would therefore use
		/// stale sizes.
		/// </summary>
		protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize) {
			System.Collections.Generic.IEnumerator<System.Windows.UIElement> enumerator;
			enumerator = this.Items.GetEnumerator();
			try {
			while (true) {
			System.Windows.UIElement element;
			if (!(enumerator.MoveNext())) break;
			element = enumerator.Current;
			if (element != null) {
			element.Arrange(new System.Windows.Rect(this.GetLocation(element, finalSize), element.DesiredSize));
			}
			}
			
			} finally {
			if (enumerator != null) enumerator.Dispose();
			}
			
			// The size the gauge reports comes from the base implementation and does not depend on
			// where the children are placed.
			return base.ArrangeOverride(finalSize);
		}
		
		
		public System.Windows.Media.Brush Background {
			get {
				return (System.Windows.Media.Brush)(this.GetValue(GaugeBase.BackgroundProperty));
			}
			set {
				this.SetValue(GaugeBase.BackgroundProperty, value);
			}
		}
		
		/// <summary>
		/// Result is the top-left corner of the child's arrange rectangle. The origin anchor is
		/// chosen from GetOrigin, X and Y are converted to pixels and added to it, and the result
		/// is shifted by the child's size according to its alignment. Example: size 200x100,
		/// BottomRight origin, anchor (200,100); a child of desired size 40x20 with Right/Stretch
		/// alignment and X resolving to 10 pixels, Y to 0 pixels, gets x = 200+10-40 = 170 and y =
		/// 100+0-10 = 90.
		/// </summary>
		protected virtual System.Windows.Point GetLocation(System.Windows.UIElement element, System.Windows.Size size) {
			if (element == null) throw new System.ArgumentNullException(("element"));
			
			System.Double centerX = size.Width / 2d;
			System.Double centerY = size.Height / 2d;
			System.Double originX = 0d;
			System.Double originY = 0d;
			
			// TopLeft keeps the anchor at (0,0). Center, and any value not listed, falls to the
			// default branch, which anchors at the middle of the size.
			switch (GetOrigin(element)) {
				case CoordinateOrigin.TopLeft: {
					break;
				}
				case CoordinateOrigin.TopRight: {
					originX = size.Width;
					break;
				}
				case CoordinateOrigin.BottomLeft: {
					originY = size.Height;
					break;
				}
				case CoordinateOrigin.BottomRight: {
					originX = size.Width;
					originY = size.Height;
					break;
				}
				case CoordinateOrigin.CenterTop: {
					originX = centerX;
					break;
				}
				case CoordinateOrigin.CenterBottom: {
					originX = centerX;
					originY = size.Height;
					break;
				}
				case CoordinateOrigin.MiddleLeft: {
					originY = centerY;
					break;
				}
				case CoordinateOrigin.MiddleRight: {
					originX = size.Width;
					originY = centerY;
					break;
				}
				default: {
					originX = centerX;
					originY = centerY;
					break;
				}
			}
			
			// Elements that are not FrameworkElements are treated as centered on the anchor in
			// both directions.
			System.Windows.HorizontalAlignment horizontalAlignment = System.Windows.HorizontalAlignment.Center;
			System.Windows.VerticalAlignment verticalAlignment = System.Windows.VerticalAlignment.Center;
			System.Windows.FrameworkElement frameworkElement = element as System.Windows.FrameworkElement;
			if (frameworkElement != null) {
				horizontalAlignment = frameworkElement.HorizontalAlignment;
				verticalAlignment = frameworkElement.VerticalAlignment;
			}
			
			// A child that measured to zero width or height is offset as if it were as wide or
			// tall as the whole gauge. For example, with Center alignment on a 200-wide gauge, the
			// child is shifted left by 100.
			System.Double width = (element.DesiredSize.Width != 0d) ? element.DesiredSize.Width : size.Width;
			System.Double height = (element.DesiredSize.Height != 0d) ? element.DesiredSize.Height : size.Height;
			
			System.Double x = GetX(element).GetPixels(this.UnitBaseX);
			// Left places the child's left edge on the anchor plus X, and Right places its right
			// edge there. Center and Stretch both fall to the else branch, which centers the child
			// on that point.
			if (horizontalAlignment == System.Windows.HorizontalAlignment.Left) {
				x = originX + x;
			}
			else if (horizontalAlignment == System.Windows.HorizontalAlignment.Right) {
				x = originX + x - width;
			}
			else {
				x = originX + x - width / 2d;
			}
			
			System.Double y = GetY(element).GetPixels(this.UnitBaseY);
			if (verticalAlignment == System.Windows.VerticalAlignment.Top) {
				y = originY + y;
			}
			else if (verticalAlignment == System.Windows.VerticalAlignment.Bottom) {
				y = originY + y - height;
			}
			else {
				y = originY + y - height / 2d;
			}
			
			return new System.Windows.Point(x, y);
		}
		
		
		/// <summary>
		/// The attached-property accessors throw ArgumentNullException for a null target rather
		/// than returning the default value.
		/// </summary>
		[System.Windows.AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CoordinateOrigin GetOrigin(System.Windows.DependencyObject obj) {
			if (obj == null) throw new System.ArgumentNullException(("obj"));
			return (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CoordinateOrigin)obj.GetValue(GaugeBase.OriginProperty);
		}
		
		[System.Windows.AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static QuaneniaSoftware.Windows.Unit GetX(System.Windows.DependencyObject obj) {
			if (obj == null) throw new System.ArgumentNullException(("obj"));
			return (QuaneniaSoftware.Windows.Unit)obj.GetValue(GaugeBase.XProperty);
		}
		
		[System.Windows.AttachedPropertyBrowsableForChildren(IncludeDescendants = true)]
		public static QuaneniaSoftware.Windows.Unit GetY(System.Windows.DependencyObject obj) {
			if (obj == null) throw new System.ArgumentNullException(("obj"));
			return (QuaneniaSoftware.Windows.Unit)obj.GetValue(GaugeBase.YProperty);
		}
		
		public System.Boolean IsBackgroundEffectEnabled {
			get {
				return (System.Boolean)(this.GetValue(GaugeBase.IsBackgroundEffectEnabledProperty));
			}
			set {
				this.SetValue(GaugeBase.IsBackgroundEffectEnabledProperty, value);
			}
		}
		
		public System.Boolean IsRimEffectEnabled {
			get {
				return (System.Boolean)(this.GetValue(GaugeBase.IsRimEffectEnabledProperty));
			}
			set {
				this.SetValue(GaugeBase.IsRimEffectEnabledProperty, value);
			}
		}
		
		/// <summary>
		/// Lets designer serialization write the contents of the collection instead of replacing
		/// the property.
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public QuaneniaSoftware.Windows.LogicalChildrenCollection<System.Windows.UIElement> Items {
			get {
				return this.items;
			}
		}
		
		/// <summary>
		/// Adds Items to the logical tree alongside whatever the base class reports, so resource
		/// lookup and inheritance reach the children.
		/// </summary>
		protected override System.Collections.IEnumerator LogicalChildren {
			get {
				return QuaneniaSoftware.Windows.LogicalTreeHelperExtended.Merge(new System.Object[]{base.LogicalChildren, this.Items});
			}
		}
		
		/// <summary>
		/// Children are measured with unlimited space, so DesiredSize is each child's natural size
		/// and is not limited by the gauge's own available size.
		/// </summary>
		protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize) {
			System.Windows.Size positiveInfinity = new System.Windows.Size(System.Double.PositiveInfinity, System.Double.PositiveInfinity);
			System.Collections.Generic.IEnumerator<System.Windows.UIElement> enumerator;
			enumerator = this.Items.GetEnumerator();
			try {
			while (true) {
			System.Windows.UIElement element;
			if (!(enumerator.MoveNext())) break;
			element = enumerator.Current;
			if (element != null) {
			element.Measure(positiveInfinity);
			}
			}
			
			} finally {
			if (enumerator != null) enumerator.Dispose();
			}
			
			return base.MeasureOverride(availableSize);
		}
		
		protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer() {
			return new QuaneniaSoftware.Windows.Controls.Gauge.Automation.Peers.GaugeBaseAutomationPeer(this);
		}
		
		/// <summary>
		/// Unit bases are refreshed before the base handler runs. Because they are registered with
		/// AffectsArrange, a size change also causes the children to be repositioned against the
		/// new size.
		/// </summary>
		protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo) {
			this.UpdateUnitBases();
			base.OnRenderSizeChanged(sizeInfo);
		}
		
		
		/// <summary>
		/// Origin on the gauge itself reads and writes the same attached property; it positions
		/// this gauge inside an enclosing gauge, not its own children.
		/// </summary>
		public QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CoordinateOrigin Origin {
			get {
				return (QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CoordinateOrigin)(this.GetValue(GaugeBase.OriginProperty));
			}
			set {
				this.SetValue(GaugeBase.OriginProperty, value);
			}
		}
		
		public System.Windows.Media.Brush RimBrush {
			get {
				return (System.Windows.Media.Brush)(this.GetValue(GaugeBase.RimBrushProperty));
			}
			set {
				this.SetValue(GaugeBase.RimBrushProperty, value);
			}
		}
		
		public static void SetOrigin(System.Windows.DependencyObject obj, QuaneniaSoftware.Windows.Controls.Gauge.Primitives.CoordinateOrigin value) {
			if (obj == null) throw new System.ArgumentNullException(("obj"));
			obj.SetValue(GaugeBase.OriginProperty, value);
		}
		
		public static void SetX(System.Windows.DependencyObject obj, QuaneniaSoftware.Windows.Unit value) {
			if (obj == null) throw new System.ArgumentNullException(("obj"));
			obj.SetValue(GaugeBase.XProperty, value);
		}
		
		public static void SetY(System.Windows.DependencyObject obj, QuaneniaSoftware.Windows.Unit value) {
			if (obj == null) throw new System.ArgumentNullException(("obj"));
			obj.SetValue(GaugeBase.YProperty, value);
		}
		
		/// <summary>
		/// Does nothing until the gauge has loaded and created its token.
		/// </summary>
		public void ShowAboutWindow() {
			if (this.licenseToken != null) this.licenseToken.ShowAboutWindow();
		}
		
		/// <summary>
		/// Returns null when the measured size has zero width or zero height. Otherwise a gauge
		/// that has never been arranged is arranged at its measured size first. The bitmap's pixel
		/// size scales the actual size by dpi/96; for example, 200 units at 144 dpi gives 300
		/// pixels.
		/// </summary>
		public System.Windows.Media.Imaging.BitmapSource ToBitmap(System.Double dpiX, System.Double dpiY) {
			System.Windows.Media.Imaging.RenderTargetBitmap bit;
			System.Windows.Size measuredSize = this.MeasureCore(new System.Windows.Size(System.Double.PositiveInfinity, System.Double.PositiveInfinity));
			if (measuredSize.Height != 0d) {
				if (measuredSize.Width != 0d) {
					if (this.ActualWidth == 0d || this.ActualHeight == 0d) this.Arrange(new System.Windows.Rect(measuredSize));
					bit = new System.Windows.Media.Imaging.RenderTargetBitmap((System.Int32)(this.ActualWidth * dpiX / 96d), (System.Int32)(this.ActualHeight * dpiY / 96d), dpiX, dpiY, System.Windows.Media.PixelFormats.Pbgra32);
					// A gauge with no UIElement ancestor is rendered directly. One that sits in a
					// tree is painted through a VisualBrush into a rectangle at (0,0), so it
					// appears at the bitmap's top-left whatever its offset in the parent.
					if ((QuaneniaSoftware.Windows.Media.VisualTreeHelperExtended.GetAncestor(this, typeof(System.Windows.UIElement)) as System.Windows.UIElement) == null) {
						bit.Render(this);
						return bit;
					}
					System.Windows.Media.DrawingVisual drawVisual = new System.Windows.Media.DrawingVisual();
					System.Windows.Media.DrawingContext drawContext = drawVisual.RenderOpen();
					
					try {
					System.Windows.Media.VisualBrush brush = new System.Windows.Media.VisualBrush(this);
					// Freezing, when possible, fixes the brush before it is drawn.
					if (brush.CanFreeze) brush.Freeze();
					
					drawContext.DrawRectangle(brush, null, new System.Windows.Rect(new System.Windows.Point(0d, 0d), this.RenderSize));
					
					} finally {
					// The drawing context has to be closed before the DrawingVisual is rendered,
					// otherwise the recorded rectangle is not committed.
					if (drawContext != null) ((System.IDisposable)drawContext).Dispose();
					}
					
					bit.Render(drawVisual);
					return bit;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Base length against which X values are turned into pixels in GetLocation; it equals
		/// ActualWidth after each render-size change.
		/// </summary>
		public System.Double UnitBaseX {
			get {
				return (System.Double)(this.GetValue(GaugeBase.UnitBaseXProperty));
			}
			protected set {
				this.SetValue(GaugeBase.UnitBaseXPropertyKey, value);
			}
		}
		
		public System.Double UnitBaseY {
			get {
				return (System.Double)(this.GetValue(GaugeBase.UnitBaseYProperty));
			}
			protected set {
				this.SetValue(GaugeBase.UnitBaseYPropertyKey, value);
			}
		}
		
		/// <summary>
		/// Subclasses can override this to measure X and Y against a different base than the full
		/// actual width and height.
		/// </summary>
		protected virtual void UpdateUnitBases() {
			this.UnitBaseX = this.ActualWidth;
			this.UnitBaseY = this.ActualHeight;
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "X")]
		public QuaneniaSoftware.Windows.Unit X {
			get {
				return (QuaneniaSoftware.Windows.Unit)(this.GetValue(GaugeBase.XProperty));
			}
			set {
				this.SetValue(GaugeBase.XProperty, value);
			}
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Y")]
		public QuaneniaSoftware.Windows.Unit Y {
			get {
				return (QuaneniaSoftware.Windows.Unit)(this.GetValue(GaugeBase.YProperty));
			}
			set {
				this.SetValue(GaugeBase.YProperty, value);
			}
		}
	}
}
