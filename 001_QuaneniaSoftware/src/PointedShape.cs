using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge;

/// <summary>
/// Base of the shapes that point one way inside Bounds: Right and Outside point to the right edge, Left and Inside
/// to the left edge, Top and Bottom to those edges.
/// </summary>
internal abstract class PointedShape : GeometryBuilder
{
    protected PointedShape(Rect bounds, GaugePosition position)
    {
        Bounds = bounds;
        Position = position;
    }

    public Rect Bounds { get; set; }

    public GaugePosition Position { get; set; }

    /// <summary>Maps a point given along the pointing axis (0 base, 1 tip) and across it (-0.5 to 0.5) into Bounds.</summary>
    protected Point Map(double along, double across)
    {
        Rect rect = Bounds;
        double centerX = rect.Left + rect.Width / 2d;
        double centerY = rect.Top + rect.Height / 2d;
        switch (Position)
        {
            case GaugePosition.Left:
            case GaugePosition.Inside:
                return new Point(rect.Right - along * rect.Width, centerY + across * rect.Height);
            case GaugePosition.Top:
                return new Point(centerX + across * rect.Width, rect.Bottom - along * rect.Height);
            case GaugePosition.Bottom:
                return new Point(centerX + across * rect.Width, rect.Top + along * rect.Height);
            default:
                return new Point(rect.Left + along * rect.Width, centerY + across * rect.Height);
        }
    }

    protected Geometry CreatePolygon(params double[] coordinates)
    {
        PathFigure figure = new PathFigure();
        figure.StartPoint = Map(coordinates[0], coordinates[1]);
        for (int index = 2; index < coordinates.Length; index += 2)
            figure.Segments.Add(new LineSegment(Map(coordinates[index], coordinates[index + 1]), true));
        figure.IsClosed = true;
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        return geometry;
    }
}

/// <summary>Triangle with its base on one edge of Bounds and its tip, sharp or cut blunt, on the opposite edge.</summary>
internal class TriangleShape : PointedShape
{
    public TriangleShape(Rect bounds, ShapeSharpness sharpness, GaugePosition position) : base(bounds, position)
    {
        Sharpness = sharpness;
    }

    public ShapeSharpness Sharpness { get; set; }

    public override Geometry CreateGeometry()
    {
        if (Sharpness == ShapeSharpness.Blunt)
            return CreatePolygon(0d, -0.5d, 1d, -0.15d, 1d, 0.15d, 0d, 0.5d);
        return CreatePolygon(0d, -0.5d, 1d, 0d, 0d, 0.5d);
    }
}

/// <summary>Blade: a straight body over the first 70% of Bounds ending in a sharp or blunt point.</summary>
internal class SwordShape : PointedShape
{
    public SwordShape(Rect bounds, ShapeSharpness sharpness, GaugePosition position) : base(bounds, position)
    {
        Sharpness = sharpness;
    }

    public ShapeSharpness Sharpness { get; set; }

    public override Geometry CreateGeometry()
    {
        if (Sharpness == ShapeSharpness.Blunt)
            return CreatePolygon(0d, -0.5d, 0.7d, -0.5d, 1d, -0.15d, 1d, 0.15d, 0.7d, 0.5d, 0d, 0.5d);
        return CreatePolygon(0d, -0.5d, 0.7d, -0.5d, 1d, 0d, 0.7d, 0.5d, 0d, 0.5d);
    }
}

/// <summary>Drop: a round head at the base of Bounds narrowing to a point at the opposite edge.</summary>
internal class TeardropShape : PointedShape
{
    public TeardropShape(Rect bounds, GaugePosition position) : base(bounds, position)
    {
    }

    public override Geometry CreateGeometry()
    {
        Rect rect = Bounds;
        bool vertical = (Position == GaugePosition.Top) || (Position == GaugePosition.Bottom);
        double length = vertical ? rect.Height : rect.Width;
        double width = vertical ? rect.Width : rect.Height;
        if (length <= 0d || width <= 0d)
            return Geometry.Empty;
        // The head's diameter is the shape's width, so its center lies half a width from the base.
        double headCenter = System.Math.Min(0.5d, width / 2d / length);
        Point center = Map(headCenter, 0d);
        EllipseGeometry head = new EllipseGeometry(center, width / 2d, width / 2d);
        Geometry body = CreatePolygon(headCenter, -0.5d, 1d, 0d, headCenter, 0.5d);
        return new CombinedGeometry(GeometryCombineMode.Union, head, body);
    }
}
