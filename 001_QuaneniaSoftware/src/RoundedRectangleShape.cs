/// <summary>
/// Builds a WPF rectangle geometry from Bounds and the corner radii RadiusX and RadiusY, in one of
/// two styles chosen by IsRounded. One constructor takes Bounds directly, and the other derives it
/// from a center and radius through AlgorithmHelper.a. CreateGeometry reads the four properties on
/// each call, so they can be changed between calls.
/// </summary>
internal
class RoundedRectangleShape
: GeometryBuilder
{
    private bool isRounded;
    private System.Windows.Rect bounds;
    private double radiusX;
    private double radiusY;

    public RoundedRectangleShape(System.Windows.Rect bounds, double radiusX, double radiusY, bool isRounded)
    {
        Bounds = bounds;
        RadiusX = radiusX;
        RadiusY = radiusY;
        IsRounded = isRounded;
    }

    public RoundedRectangleShape(System.Windows.Point center, double radius, double radiusX, double radiusY, bool isRounded)
    {
        // Rect(Point, Point) makes the smallest rectangle holding both points, so it does not
        // matter which of the points returned for 225 and 45 degrees lies where.
        System.Windows.Point topLeft = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(center, radius, 225d);
        System.Windows.Point bottomRight = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(center, radius, 45d);
        Bounds = new System.Windows.Rect(topLeft, bottomRight);
        RadiusX = radiusX;
        RadiusY = radiusY;
        IsRounded = isRounded;
    }

    public override System.Windows.Media.Geometry CreateGeometry()
    {
        System.Windows.Rect rect = Bounds;
        double cornerX = RadiusX;
        double cornerY = RadiusY;
        // When IsRounded is set, a path is traced clockwise on screen starting from the top edge,
        // with each corner replaced by an elliptic arc of RadiusX by RadiusY.
        if (IsRounded)
        {
            System.Windows.Size cornerSize = new System.Windows.Size(cornerX, cornerY);
            System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
            figure.StartPoint = new System.Windows.Point(rect.Left + cornerX, rect.Top);
            figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Right - cornerX, rect.Top), true));
            // The small counterclockwise arc between these two points is centered on the
            // rectangle's own corner, so each corner becomes a concave notch. With Bounds (0, 0,
            // 100, 60) and radii of 10, this arc goes from (90, 0) to (100, 10) around (100, 0).
            figure.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(rect.Right, rect.Top + cornerY), cornerSize, 0d, false, System.Windows.Media.SweepDirection.Counterclockwise, true));
            figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Right, rect.Bottom - cornerY), true));
            figure.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(rect.Right - cornerX, rect.Bottom), cornerSize, 0d, false, System.Windows.Media.SweepDirection.Counterclockwise, true));
            figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Left + cornerX, rect.Bottom), true));
            figure.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(rect.Left, rect.Bottom - cornerY), cornerSize, 0d, false, System.Windows.Media.SweepDirection.Counterclockwise, true));
            figure.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(rect.Left, rect.Top + cornerY), true));
            // This last arc ends at the start point, so IsClosed adds no visible edge.
            figure.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(rect.Left + cornerX, rect.Top), cornerSize, 0d, false, System.Windows.Media.SweepDirection.Counterclockwise, true));
            figure.IsClosed = true;
            System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }
        // Otherwise RectangleGeometry rounds the corners outward with the same radii, and radii of
        // 0 give square corners.
        return new System.Windows.Media.RectangleGeometry(Bounds, cornerX, cornerY);
    }

    public bool IsRounded
    {
        get
        {
            return isRounded;
        }
        set
        {
            isRounded = value;
        }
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

    public double RadiusX
    {
        get
        {
            return radiusX;
        }
        set
        {
            radiusX = value;
        }
    }

    public double RadiusY
    {
        get
        {
            return radiusY;
        }
        set
        {
            radiusY = value;
        }
    }
}
