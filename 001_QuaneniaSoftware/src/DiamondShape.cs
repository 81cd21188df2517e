/// <summary>
/// Builds a closed WPF path for a diamond inscribed in Bounds, joining the midpoints of the top,
/// right, bottom and left edges in that order and then returning to the top. CreateGeometry reads
/// Bounds on every call; the parameterless constructor leaves it at the default Rect, a zero-size
/// rectangle at the origin, which gives a degenerate diamond.
/// </summary>
internal
class DiamondShape
: GeometryBuilder
{
    private System.Windows.Rect bounds;

    public DiamondShape()
    {
    }

    public DiamondShape(System.Windows.Rect bounds)
    {
        Bounds = bounds;
    }

    public override System.Windows.Media.Geometry CreateGeometry()
    {
        System.Windows.Rect rect = Bounds;
        System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
        // For Bounds (0, 0, 40, 20) the vertices are (20, 0), (40, 10), (20, 20) and (0, 10).
        figure.StartPoint = new System.Windows.Point(rect.Left + rect.Width / 2d, rect.Top);
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Right, rect.Top + rect.Height / 2d), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Left + rect.Width / 2d, rect.Bottom), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Left, rect.Top + rect.Height / 2d), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(figure.StartPoint, true));
        figure.IsClosed = true;
        System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry();
        geometry.Figures.Add(figure);
        return geometry;
    }

    public System.Windows.Rect Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }
}
