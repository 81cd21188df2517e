/*
 * Builds a closed WPF path shaped like a circular segment: a 220-degree arc around Center, joined
 * back to its start by a straight chord. The constructor stores Center, Radius and Orientation,
 * and CreateGeometry reads them on every call, so changing a property changes the next geometry
 * built. Orientation picks one of four fixed angle pairs, each the default pair turned by a
 * multiple of 90 degrees, and AlgorithmHelper.a supplies the arc's end points.
 */
using QuaneniaSoftware.Windows.Controls.Gauge;
internal
class ArcIndicator
: GeometryBuilder
{
    private System.Windows.Point center;
    private GaugePosition orientation;
    private double radius;

    /// <summary>
    /// Without an orientation, GaugePosition.a is used, which CreateGeometry handles in its default
    /// branch.
    /// </summary>
    public ArcIndicator(System.Windows.Point center, double radius) : this(center, radius, GaugePosition.a)
    {
    }

    public ArcIndicator(System.Windows.Point center, double radius, GaugePosition orientation)
    {
        Center = center;
        Radius = radius;
        Orientation = orientation;
    }

    public System.Windows.Point Center
    {
        get
        {
            return center;
        }
        set
        {
            center = value;
        }
    }

    public GaugePosition Orientation
    {
        get
        {
            return orientation;
        }
        set
        {
            orientation = value;
        }
    }

    public override System.Windows.Media.Geometry CreateGeometry()
    {
        double arcRadius = Radius;
        double startAngle;
        double endAngle;
        // The two angles in every pair are 140 degrees apart, so the large-arc flag below always
        // selects the 220-degree side; b is the default pair less 90, c is the default plus 90,
        // and d is the default plus 180.
        switch (Orientation)
        {
            case GaugePosition.b:
                startAngle = 70d;
                endAngle = 290d;
                break;
            case GaugePosition.c:
                startAngle = 250d;
                endAngle = 110d;
                break;
            case GaugePosition.d:
                startAngle = 340d;
                endAngle = 200d;
                break;
            default:
                startAngle = 160d;
                endAngle = 20d;
                break;
        }
        // Both ellipse radii equal Radius, so the arc is circular; a negative Radius makes the
        // Size constructor throw.
        System.Windows.Size size = new System.Windows.Size(arcRadius, arcRadius);
        System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
        figure.StartPoint = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, arcRadius, startAngle);
        figure.Segments.Add(new System.Windows.Media.ArcSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, arcRadius, endAngle), size, 0d, true, System.Windows.Media.SweepDirection.Clockwise, true));
        // This line back to the start point is the chord that closes the segment.
        figure.Segments.Add(new System.Windows.Media.LineSegment(figure.StartPoint, true));
        figure.IsClosed = true;
        System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry();
        geometry.Figures.Add(figure);
        return geometry;
    }

    public double Radius
    {
        get
        {
            return radius;
        }
        set
        {
            radius = value;
        }
    }
}
