/*
 * Builds a closed WPF path for an indicator shape around Center: an arc of radius Radius whose end
 * points are 180 degrees apart, joined to an arc on an inner circle a quarter that size.
 * Orientation selects one of four fixed angle sets, each the default set turned by a multiple of
 * 90 degrees. The constructor stores the values that CreateGeometry reads on each call, and
 * AlgorithmHelper.a supplies the points on both circles.
 */
using QuaneniaSoftware.Windows.Controls.Gauge;
internal
class SectorIndicator
: GeometryBuilder
{
    private System.Windows.Point center;
    private GaugePosition orientation;
    private double radius;

    /// <summary>
    /// Without an orientation, GaugePosition.a is used, which falls to the default branch of
    /// CreateGeometry.
    /// </summary>
    public SectorIndicator(System.Windows.Point center, double radius) : this(center, radius, GaugePosition.a)
    {
    }

    public SectorIndicator(System.Windows.Point center, double radius, GaugePosition orientation)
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
        double outerRadius = Radius;
        // The inner circle is always a quarter of the outer one: a Radius of 40 gives an inner
        // radius of 10.
        double innerRadius = outerRadius / 4d;
        double outerStartAngle;
        double outerEndAngle;
        double innerStartAngle;
        double innerEndAngle;
        // The outer angles are 180 degrees apart and the inner ones 160. Set b is the default less
        // 90, c is the default plus 90, and d is the default plus 180, so only the rotation
        // differs between the cases.
        switch (Orientation)
        {
            case GaugePosition.b:
                outerStartAngle = 90d;
                outerEndAngle = 270d;
                innerStartAngle = 280d;
                innerEndAngle = 80d;
                break;
            case GaugePosition.c:
                outerStartAngle = 270d;
                outerEndAngle = 90d;
                innerStartAngle = 100d;
                innerEndAngle = 260d;
                break;
            case GaugePosition.d:
                outerStartAngle = 0d;
                outerEndAngle = 180d;
                innerStartAngle = 190d;
                innerEndAngle = 350d;
                break;
            default:
                outerStartAngle = 180d;
                outerEndAngle = 0d;
                innerStartAngle = 10d;
                innerEndAngle = 170d;
                break;
        }
        System.Windows.Size outerSize = new System.Windows.Size(outerRadius, outerRadius);
        System.Windows.Size innerSize = new System.Windows.Size(innerRadius, innerRadius);
        System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
        figure.StartPoint = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, outerRadius, outerStartAngle);
        figure.Segments.Add(new System.Windows.Media.ArcSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, outerRadius, outerEndAngle), outerSize, 0d, true, System.Windows.Media.SweepDirection.Clockwise, true));
        // After the outer arc, the outline drops to the inner circle at an angle 10 degrees from
        // outerEndAngle. It then takes the smaller clockwise arc to innerEndAngle and closes back
        // at the outer start point.
        figure.Segments.Add(new System.Windows.Media.LineSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, innerRadius, innerStartAngle), true));
        figure.Segments.Add(new System.Windows.Media.ArcSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, innerRadius, innerEndAngle), innerSize, 0d, false, System.Windows.Media.SweepDirection.Clockwise, true));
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
