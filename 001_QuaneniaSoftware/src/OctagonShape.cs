/// <summary>
/// Builds a closed WPF path for an octagon made by cutting the corners off Bounds at one third of
/// each side. Bounds is either set directly or derived by the center-and-radius constructor, which
/// sizes a square around the center, and CreateGeometry reads it on each call.
/// </summary>
internal
class OctagonShape
: GeometryBuilder
{
    private System.Windows.Rect bounds;

    public OctagonShape()
    {
    }

    public OctagonShape(System.Windows.Point center, double radius)
    {
        // atan(1/3) converted to degrees (about 18.43) is the direction from the center of a
        // square with half-side h to the vertex (h, h/3) placed below. Only the X of the returned
        // point is used, and it serves as the half-side for both the width and the height.
        System.Windows.Point corner = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(new System.Windows.Point(0d, 0d), radius, System.Math.Atan(1.0 / 3.0) * 57.29577951308232);
        Bounds = new System.Windows.Rect(center.X - corner.X, center.Y - corner.X, corner.X * 2d, corner.X * 2d);
    }

    public override System.Windows.Media.Geometry CreateGeometry()
    {
        System.Windows.Rect rect = Bounds;
        System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
        // Each vertex lies one third of the way along an edge, so the diagonal edges are √2 times
        // the straight ones; for Bounds (0, 0, 90, 90) the vertices run (30, 0), (60, 0), (90,
        // 30), (90, 60), (60, 90), (30, 90), (0, 60), (0, 30).
        figure.StartPoint = new System.Windows.Point(rect.Left + rect.Width / 3d, rect.Top);
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Right - rect.Width / 3d, rect.Top), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Right, rect.Top + rect.Height / 3d), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Right, rect.Bottom - rect.Height / 3d), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Right - rect.Width / 3d, rect.Bottom), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Left + rect.Width / 3d, rect.Bottom), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Left, rect.Bottom - rect.Height / 3d), true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Left, rect.Top + rect.Height / 3d), true));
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
