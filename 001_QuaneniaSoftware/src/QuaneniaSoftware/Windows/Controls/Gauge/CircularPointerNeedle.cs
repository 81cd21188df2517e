/*
 * Draws a gauge pointer as one of several needle shapes, rotated about the centre of the control.
 * The static constructor registers three dependency properties that affect rendering. It also
 * changes the inherited ascent and extent defaults to 10% and 100% of the radius. OnRender rotates
 * by ValueAngle + StartAngle, turns PointerAscent and PointerExtent into pixels against Radius,
 * builds the geometry chosen by NeedleType and passes it to DrawNeedleGeometry. The pivot variants
 * first go through CreatePivotGeometry, which joins the needle to a circle at the centre.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using QuaneniaSoftware.Windows.Media;
using System.ComponentModel;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge.Primitives;
namespace QuaneniaSoftware.Windows.Controls.Gauge;[DesignTimeVisible(false)]public class CircularPointerNeedle:CircularPointerBase
{
    // Fields
    public static readonly DependencyProperty GeometryProperty;
    
/// <summary>
/// Read only by the CustomImage branch of OnRender, which draws the image at its own size; the
/// ascent and extent values are ignored for it.
/// </summary>
public static readonly DependencyProperty ImageSourceProperty;
    
/// <summary>
/// Defaults to Rectangle. Its value selects the switch branch in OnRender, and because it is
/// registered with AffectsRender, changing it triggers a redraw.
/// </summary>
public static readonly DependencyProperty NeedleTypeProperty;
    
    // Methods
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]static CircularPointerNeedle(){GeometryProperty=DependencyProperty.Register(@"Geometry",typeof(Geometry),typeof(CircularPointerNeedle),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsRender));ImageSourceProperty=DependencyProperty.Register(@"ImageSource",typeof(ImageSource),typeof(CircularPointerNeedle),new FrameworkPropertyMetadata(null,FrameworkPropertyMetadataOptions.AffectsRender));NeedleTypeProperty=DependencyProperty.Register(@"NeedleType",typeof(PointerNeedleType),typeof(CircularPointerNeedle),new FrameworkPropertyMetadata(PointerNeedleType.Rectangle,FrameworkPropertyMetadataOptions.AffectsRender));PointerAscentProperty.OverrideMetadata(typeof(CircularPointerNeedle),new FrameworkPropertyMetadata(Unit.Percentage(10d),FrameworkPropertyMetadataOptions.AffectsRender));PointerExtentProperty.OverrideMetadata(typeof(CircularPointerNeedle),new FrameworkPropertyMetadata(Unit.Percentage(100d),FrameworkPropertyMetadataOptions.AffectsRender));}
    
    /// <summary>
    /// The circle's radius is the ascent, so it is twice as tall as the needle. For example, ascent
    /// 10 at centre (150,150) gives the rect (140,140,20,20) around a 10 px thick needle.
    /// </summary>
    private static Geometry CreatePivotGeometry(Geometry needle, Point center, double ascent){
        CombinedGeometry pivotGeometry = new CombinedGeometry();
        pivotGeometry.GeometryCombineMode = GeometryCombineMode.Union;
        pivotGeometry.Geometry1 = needle;
        pivotGeometry.Geometry2 = new EllipseGeometry(new Rect(center.X - ascent, center.Y - ascent, ascent * 2d, ascent * 2d));
        return pivotGeometry;
    }
    
    /// <summary>
    /// The shadow call comes before the fill, so the needle is painted over it. A null pen fills
    /// the shape with Background and draws no outline.
    /// </summary>
    private void DrawNeedleGeometry(DrawingContext drawingContext, Geometry needle, Pen pen, double angle){
        if (HasDropShadow)
            ShadowHelper.a(drawingContext, needle, 2d, 2d, angle);
        drawingContext.DrawGeometry(Background, pen, needle);
    }
    
    [SuppressMessage("Microsoft.Maintainability","CA1502:AvoidExcessiveComplexity")]
[SuppressMessage("Microsoft.Maintainability","CA1505:AvoidUnmaintainableCode")]
[SuppressMessage("Microsoft.Maintainability","CA1506:AvoidExcessiveClassCoupling")]
protected override void OnRender(DrawingContext drawingContext){
        if (drawingContext == null)
            throw new ArgumentNullException(nameof(drawingContext));

        // RotateTransform takes degrees. Every shape is built pointing along +X from the centre,
        // so a total of 180 turns the needle to point left.
        double angle = ValueAngle + StartAngle;
        Point center = new Point(ActualWidth / 2d, ActualHeight / 2d);
        // One rotation covers every branch. The outer finally pops it even if drawing throws,
        // which keeps pushes and pops balanced.
        drawingContext.PushTransform(new RotateTransform(angle, center.X, center.Y));
        try {
            Pen pen = null;
            // An outline is drawn only when a brush is set and the width is nonzero; otherwise the
            // pen stays null.
            if (BorderBrush != null && BorderWidth != 0d) {
                pen = new Pen();
                pen.Brush = BorderBrush;
                pen.DashStyle = BorderDashStyle;
                pen.Thickness = BorderWidth;
            }

            Unit pointerAscent = PointerAscent;
            // Both sizes scale with Radius. With Radius 100 and the defaults, ascent is 10 px
            // (needle thickness) and extent is 100 px (needle length).
            double ascent = pointerAscent.GetPixels(Radius);
            Unit pointerExtent = PointerExtent;
            double extent = pointerExtent.GetPixels(Radius);
            // The needle starts at the centre and is centred vertically on it. With centre
            // (150,150), ascent 10 and extent 100 this gives Rect(150,145,100,10), with the tip at
            // x=250.
            Rect needleBounds = new Rect(center.X, center.Y - ascent / 2d, extent, ascent);
            // The pivot variants are moved back by 20% of the extent so a tail shows behind the
            // pivot. The same numbers give Rect(130,145,100,10), with the tip at 230.
            Rect pivotNeedleBounds = new Rect(center.X - extent * 0.2, center.Y - ascent / 2d, extent, ascent);

            // There is no default branch, so a value that matches no case draws nothing, though
            // base.OnRender still runs.
            switch (NeedleType) {
                case PointerNeedleType.Rectangle:
                    DrawNeedleGeometry(drawingContext, new RectangleGeometry(needleBounds), pen, angle);
                    break;
                case PointerNeedleType.RoundedRectangle:
                    DrawNeedleGeometry(drawingContext, new RectangleGeometry(needleBounds, 3d, 3d), pen, angle);
                    break;
                case PointerNeedleType.SwordBlunt:
                    // The Blunt and Sharp variants of Sword and Triangle differ only in the
                    // ShapeSharpness member they pass.
                    DrawNeedleGeometry(drawingContext, GeometryBuilder.a(new SwordShape(needleBounds, ShapeSharpness.b, GaugePosition.c)), pen, angle);
                    break;
                case PointerNeedleType.SwordSharp:
                    DrawNeedleGeometry(drawingContext, GeometryBuilder.a(new SwordShape(needleBounds, ShapeSharpness.a, GaugePosition.c)), pen, angle);
                    break;
                case PointerNeedleType.Teardrop:
                    DrawNeedleGeometry(drawingContext, GeometryBuilder.a(new TeardropShape(needleBounds, GaugePosition.c)), pen, angle);
                    break;
                case PointerNeedleType.TriangleBlunt:
                    DrawNeedleGeometry(drawingContext, GeometryBuilder.a(new TriangleShape(needleBounds, ShapeSharpness.b, GaugePosition.c)), pen, angle);
                    break;
                case PointerNeedleType.TriangleSharp:
                    DrawNeedleGeometry(drawingContext, GeometryBuilder.a(new TriangleShape(needleBounds, ShapeSharpness.a, GaugePosition.c)), pen, angle);
                    break;
                case PointerNeedleType.PivotRectangle:
                    DrawNeedleGeometry(drawingContext, CreatePivotGeometry(new RectangleGeometry(pivotNeedleBounds), center, ascent), pen, angle);
                    break;
                case PointerNeedleType.PivotRoundedRectangle:
                    DrawNeedleGeometry(drawingContext, CreatePivotGeometry(new RectangleGeometry(pivotNeedleBounds, 3d, 3d), center, ascent), pen, angle);
                    break;
                case PointerNeedleType.PivotSwordBlunt:
                    DrawNeedleGeometry(drawingContext, CreatePivotGeometry(GeometryBuilder.a(new SwordShape(pivotNeedleBounds, ShapeSharpness.b, GaugePosition.c)), center, ascent), pen, angle);
                    break;
                case PointerNeedleType.PivotSwordSharp:
                    DrawNeedleGeometry(drawingContext, CreatePivotGeometry(GeometryBuilder.a(new SwordShape(pivotNeedleBounds, ShapeSharpness.a, GaugePosition.c)), center, ascent), pen, angle);
                    break;
                case PointerNeedleType.PivotTeardrop:
                    DrawNeedleGeometry(drawingContext, CreatePivotGeometry(GeometryBuilder.a(new TeardropShape(pivotNeedleBounds, GaugePosition.c)), center, ascent), pen, angle);
                    break;
                case PointerNeedleType.PivotTriangleBlunt:
                    DrawNeedleGeometry(drawingContext, CreatePivotGeometry(GeometryBuilder.a(new TriangleShape(pivotNeedleBounds, ShapeSharpness.b, GaugePosition.c)), center, ascent), pen, angle);
                    break;
                case PointerNeedleType.PivotTriangleSharp:
                    DrawNeedleGeometry(drawingContext, CreatePivotGeometry(GeometryBuilder.a(new TriangleShape(pivotNeedleBounds, ShapeSharpness.a, GaugePosition.c)), center, ascent), pen, angle);
                    break;
                case PointerNeedleType.Knob: {
                    // The knob is a full ring whose radius is the extent, centred on the pivot.
                    // Because it is round, only the indicator below shows the rotation.
                    Geometry knob = GeometryBuilder.a(new SegmentedRing(new Rect(center.X - extent, center.Y - extent, extent * 2d, extent * 2d), 3d, 20));
                    DrawNeedleGeometry(drawingContext, knob, pen, angle);
                    // The indicator is a circle of diameter ascent on the +X axis, with its right
                    // edge 10 px inside the ring. For example, centre.X 150, extent 100 and ascent
                    // 10 give x=230, spanning 230 to 240.
                    Geometry indicator = new EllipseGeometry(new Rect(center.X + extent - ascent - 10d, center.Y - ascent / 2d, ascent, ascent));
                    Brush indicatorBrush = LinearGradientBrushExtension.CreateBrush(ColorHelper.a(Colors.Black, 2f, 68), ColorHelper.a(Colors.Black, 3f, 51), LinearGradientType.BottomRightToTopLeft);
                    // Freezing makes the brush unmodifiable, so WPF no longer tracks changes to
                    // it.
                    if (indicatorBrush.CanFreeze)
                        indicatorBrush.Freeze();
                    // The indicator is drawn with its own brush, with no pen and no shadow, on top
                    // of the knob.
                    drawingContext.DrawGeometry(indicatorBrush, null, indicator);
                    break;
                }
                case PointerNeedleType.CustomImage: {
                    ImageSource image = ImageSource;
                    if (image != null) {
                        // The image's centre is placed on the pivot, and the outer rotation still
                        // turns it. A null ImageSource draws nothing.
                        ImageDrawing imageDrawing = new ImageDrawing(image, new Rect(center.X - image.Width / 2d, center.Y - image.Height / 2d, image.Width, image.Height));
                        drawingContext.DrawDrawing(imageDrawing);
                    }
                    break;
                }
                case PointerNeedleType.CustomGeometry: {
                    Geometry customGeometry = Geometry;
                    if (customGeometry != null) {
                        Rect bounds = customGeometry.Bounds;
                        // These offsets move the centre of the geometry's bounds onto the
                        // control's centre.
                        double offsetX = center.X - (bounds.Left + bounds.Width / 2d);
                        double offsetY = center.Y - (bounds.Top + bounds.Height / 2d);
                        // The scale factors stretch the bounds to extent wide and ascent tall.
                        double scaleX = extent / bounds.Width;
                        double scaleY = ascent / bounds.Height;
                        TransformGroup transform = new TransformGroup();
                        // The group applies the translate first and then scales about the centre.
                        // Bounds (0,0,50,20) with centre (150,150), extent 100 and ascent 10 give
                        // offset (125,140) and scale (2,0.5): a 100x10 box spanning x 100 to 200,
                        // centred on the pivot rather than starting there.
                        transform.Children.Add(new TranslateTransform(offsetX, offsetY));
                        transform.Children.Add(new ScaleTransform(scaleX, scaleY, center.X, center.Y));
                        drawingContext.PushTransform(transform);
                        try {
                            DrawNeedleGeometry(drawingContext, customGeometry, pen, angle);
                        }
                        finally {
                            // This pops only the custom transform; the rotation is still in place
                            // until the outer finally runs.
                            drawingContext.Pop();
                        }
                    }
                    break;
                }
            }
        }
        finally {
            drawingContext.Pop();
        }

        // The base class draws after the rotation has been popped, so its output is not rotated.
        base.OnRender(drawingContext);
    }
    
    // Properties
    public Geometry Geometry {get=>(Geometry)GetValue(GeometryProperty);set=>SetValue(GeometryProperty,value);}
    public ImageSource ImageSource {get=>(ImageSource)GetValue(ImageSourceProperty);set=>SetValue(ImageSourceProperty,value);}
    public PointerNeedleType NeedleType {get=>(PointerNeedleType)GetValue(NeedleTypeProperty);set=>SetValue(NeedleTypeProperty,value);}
}
