/// <summary>
/// Builds a WPF geometry for a ring inside Bounds whose outline alternates between an outer and an
/// inner circle, giving raised segments separated by equal notches. Thickness sets how far each
/// notch reaches inward from the outer circle, and CreateGeometry reads all three properties on
/// each call.
/// </summary>
internal
class SegmentedRing
: GeometryBuilder
{
    private double thickness;
    private int tickCount;
    private System.Windows.Rect bounds;

    public SegmentedRing(System.Windows.Rect bounds, double thickness, int tickCount)
    {
        Bounds = bounds;
        Thickness = thickness;
        TickCount = tickCount;
    }

    public double Thickness
    {
        get
        {
            return thickness;
        }
        set
        {
            thickness = value;
        }
    }

    public int TickCount
    {
        get
        {
            return tickCount;
        }
        set
        {
            tickCount = value;
        }
    }

    public override System.Windows.Media.Geometry CreateGeometry()
    {
        System.Windows.Rect rect = Bounds;
        int count = TickCount;
        // With zero ticks the result is a plain ellipse filling Bounds.
        if (count == 0)
        {
            return new System.Windows.Media.EllipseGeometry(rect);
        }
        // An odd count is rounded up so that steps come in outer/inner pairs: 5 becomes 6. A
        // negative count makes sweep negative, so the loop never runs and the figure holds only
        // its start point.
        if (count % 2 != 0)
        {
            count++;
        }
        double outerRadius = System.Math.Min(rect.Width, rect.Height) / 2d;
        // A Thickness larger than the outer radius makes this negative, and the Size constructor
        // below then throws.
        double innerRadius = outerRadius - Thickness;
        System.Windows.Size outerSize = new System.Windows.Size(outerRadius, outerRadius);
        System.Windows.Size innerSize = new System.Windows.Size(innerRadius, innerRadius);
        System.Windows.Point center = new System.Windows.Point(rect.Left + rect.Width / 2d, rect.Top + rect.Height / 2d);
        double sweep = 360d / count;
        // Starting half a step before 270 centers the first outer arc on 270. With 6 ticks, sweep
        // is 60 and the first outer arc spans 240 to 300.
        double angle = 270d - sweep / 2d;
        System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure();
        figure.StartPoint = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(center, outerRadius, angle);
        // Each pass takes two steps: an outer arc followed by a drop inward, then an inner arc
        // followed by a rise outward. The count/2 passes therefore add 360 degrees in total; with
        // 6 ticks that is three passes of 120.
        for (int index = 0; index < count; index += 2)
        {
            angle = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(angle + sweep);
            figure.Segments.Add(new System.Windows.Media.ArcSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(center, outerRadius, angle), outerSize, 0d, sweep >= 180d, System.Windows.Media.SweepDirection.Clockwise, true));
            figure.Segments.Add(new System.Windows.Media.LineSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(center, innerRadius, angle), true));
            angle = QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(angle + sweep);
            figure.Segments.Add(new System.Windows.Media.ArcSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(center, innerRadius, angle), innerSize, 0d, sweep >= 180d, System.Windows.Media.SweepDirection.Clockwise, true));
            figure.Segments.Add(new System.Windows.Media.LineSegment(QuaneniaSoftware.Windows.Controls.Gauge.AlgorithmHelper.a(center, outerRadius, angle), true));
        }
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
