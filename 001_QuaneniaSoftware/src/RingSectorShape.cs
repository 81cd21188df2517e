/// <summary>
/// Builds a WPF geometry for a band between two concentric circles around Center, either a full
/// ring or a sector of it. CreateGeometry reads all five properties on each call. Angles pass
/// through the one-argument AlgorithmHelper.a before use, and the three-argument overload supplies
/// points on both circles. The band's width is InnerRadius, measured inward from OuterRadius.
/// </summary>
internal
class RingSectorShape
: GeometryBuilder
{
    private System.Windows.Point center;
    private double outerRadius;
    private double innerRadius;
    private double startAngle;
    private double sweepAngle;

    public RingSectorShape(System.Windows.Point center, double outerRadius, double innerRadius, double startAngle, double sweepAngle)
    {
        Center = center;
        OuterRadius = outerRadius;
        InnerRadius = innerRadius;
        StartAngle = startAngle;
        SweepAngle = sweepAngle;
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

    public override System.Windows.Media.Geometry CreateGeometry()
    {
        double sweep = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(SweepAngle);
        double outer = OuterRadius;
        // InnerRadius is subtracted from OuterRadius and the result is clamped at zero: outer 100
        // with InnerRadius 30 gives an inner circle of radius 70, and InnerRadius 150 gives 0.
        double inner = System.Math.Max(outer - InnerRadius, 0d);
        System.Windows.Media.GeometryGroup group;
        // A sweep of zero after AlgorithmHelper.a gives a whole ring. GeometryGroup fills with the
        // even-odd rule by default, so the inner ellipse is cut out of the outer one.
        if (0d == sweep)
        {
            group = new System.Windows.Media.GeometryGroup();
            group.Children.Add(new System.Windows.Media.EllipseGeometry(Center, outer, outer));
            group.Children.Add(new System.Windows.Media.EllipseGeometry(Center, inner, inner));
            return group;
        }
        double start = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(StartAngle);
        double end = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(start + sweep);
        System.Windows.Size outerSize = new System.Windows.Size(outer, outer);
        System.Windows.Size innerSize = new System.Windows.Size(inner, inner);
        System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
        figure.StartPoint = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, outer, start);
        // The outer arc runs clockwise from start to end. The large-arc flag is set once the sweep
        // reaches 180 degrees; without it the arc would take the shorter way and draw the
        // complementary sector.
        figure.Segments.Add(new System.Windows.Media.ArcSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, outer, end), outerSize, 0d, sweep >= 180d, System.Windows.Media.SweepDirection.Clockwise, true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, inner, end), true));
        // The inner arc runs counterclockwise from end back to start, so the outline goes out
        // along the outer circle and returns along the inner one without crossing itself.
        figure.Segments.Add(new System.Windows.Media.ArcSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, inner, start), innerSize, 0d, sweep >= 180d, System.Windows.Media.SweepDirection.Counterclockwise, true));
        figure.Segments.Add(new System.Windows.Media.LineSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(Center, outer, start), true));
        figure.IsClosed = true;
        System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry();
        geometry.Figures.Add(figure);
        return geometry;
    }

    public double OuterRadius
    {
        get
        {
            return outerRadius;
        }
        set
        {
            outerRadius = value;
        }
    }

    public double InnerRadius
    {
        get
        {
            return innerRadius;
        }
        set
        {
            innerRadius = value;
        }
    }

    public double StartAngle
    {
        get
        {
            return startAngle;
        }
        set
        {
            startAngle = value;
        }
    }

    public double SweepAngle
    {
        get
        {
            return sweepAngle;
        }
        set
        {
            sweepAngle = value;
        }
    }
}
