/*
 * Builds a closed WPF path for a band between arcs of the given radii, from the start angle over
 * the sweep, or a pair of full circles when the sweep obtained from AlgorithmHelper.a is zero. The
 * outer edge runs clockwise from outerRadius at the start to endRadius at the end. A line then
 * goes to startRadius, the inner edge returns counterclockwise to innerRadius at the start, and a
 * last line closes the outline. All values come from the constructor or setters and are read only
 * when CreateGeometry runs.
 */
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge;

internal class ArcDescriptor : GeometryBuilder
{
	private Point center;
	private double startRadius;
	private double endRadius;
	private double innerRadius;
	private double outerRadius;
	private double startAngle;
	private double sweepAngle;

	public double GetStartRadius()
	{
		return startRadius;
	}

	public void SetStartRadius(double value)
	{
		startRadius = value;
	}

	public Point GetCenter()
	{
		return center;
	}

	public void SetCenter(Point value)
	{
		center = value;
	}

	public double GetEndRadius()
	{
		return endRadius;
	}

	public void SetEndRadius(double value)
	{
		endRadius = value;
	}

	public double GetInnerRadius()
	{
		return innerRadius;
	}

	public void SetInnerRadius(double value)
	{
		innerRadius = value;
	}

	public double GetOuterRadius()
	{
		return outerRadius;
	}

	public void SetOuterRadius(double value)
	{
		outerRadius = value;
	}

	public double GetStartAngle()
	{
		return startAngle;
	}

	public void SetStartAngle(double value)
	{
		startAngle = value;
	}

	public double GetSweepAngle()
	{
		return sweepAngle;
	}

	public void SetSweepAngle(double value)
	{
		sweepAngle = value;
	}

	public ArcDescriptor(Point center, double outerRadius, double innerRadius, double endRadius, double startRadius, double startAngle, double sweepAngle)
	{
		SetCenter(center);
		SetOuterRadius(outerRadius);
		SetInnerRadius(innerRadius);
		SetEndRadius(endRadius);
		SetStartRadius(startRadius);
		SetStartAngle(startAngle);
		SetSweepAngle(sweepAngle);
	}

	public override Geometry CreateGeometry()
	{
		double sweep = AlgorithmHelper.a(GetSweepAngle());
		double outer = GetOuterRadius();
		double inner = GetInnerRadius();
		// With zero sweep the group holds two circles on the same center; GeometryGroup fills with
		// EvenOdd by default, so only the area between them is filled.
		if (sweep == 0.0)
		{
			GeometryGroup group = new GeometryGroup();
			group.Children.Add(new EllipseGeometry(GetCenter(), outer, outer));
			group.Children.Add(new EllipseGeometry(GetCenter(), inner, inner));
			return group;
		}

		double outerEnd = GetEndRadius();
		double innerEnd = GetStartRadius();
		double fromAngle = AlgorithmHelper.a(GetStartAngle());
		double toAngle = AlgorithmHelper.a(fromAngle + sweep);
		PathFigure figure = new PathFigure();
		figure.StartPoint = AlgorithmHelper.a(GetCenter(), outer, fromAngle);

		// Equal radii need one arc; the large-arc flag is set for a sweep of 180 or more so WPF
		// takes the longer of the two possible arcs.
		if (outerEnd == outer)
		{
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.a(GetCenter(), outer, toAngle), new Size(outer, outer), 0.0, sweep >= 180.0, SweepDirection.Clockwise, true));
		}
		else
		{
			// A changing radius is approximated by short arcs, one per whole unit of sweep at
			// angles fromAngle plus 1, 2 and so on, with the radius moved by an equal step each
			// time. Example: sweep 90, outer 100, endRadius 80 gives a step of about -0.222 and 88
			// intermediate arcs ending near radius 80.44, then a final arc to 80 at the end angle.
			int steps = (int)sweep;
			double radiusStep = (outerEnd - outer) / sweep;
			double radius = outer + radiusStep;
			for (int index = 1; index < steps - 1; index++)
			{
				figure.Segments.Add(new ArcSegment(AlgorithmHelper.a(GetCenter(), radius, fromAngle + index), new Size(radius, radius), 0.0, false, SweepDirection.Clockwise, true));
				radius += radiusStep;
			}
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.a(GetCenter(), outerEnd, toAngle), new Size(outerEnd, outerEnd), 0.0, false, SweepDirection.Clockwise, true));
		}

		figure.Segments.Add(new LineSegment(AlgorithmHelper.a(GetCenter(), innerEnd, toAngle), true));

		if (innerEnd == inner)
		{
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.a(GetCenter(), inner, fromAngle), new Size(inner, inner), 0.0, sweep >= 180.0, SweepDirection.Counterclockwise, true));
		}
		else
		{
			int steps = (int)sweep;
			// The inner edge is traced backward from the end angle, so the step runs from
			// startRadius toward innerRadius and the angles count down from toAngle.
			double radiusStep = (inner - innerEnd) / sweep;
			double radius = innerEnd + radiusStep;
			for (int index = 1; index < steps - 1; index++)
			{
				figure.Segments.Add(new ArcSegment(AlgorithmHelper.a(GetCenter(), radius, toAngle - index), new Size(radius, radius), 0.0, false, SweepDirection.Counterclockwise, true));
				radius += radiusStep;
			}
			figure.Segments.Add(new ArcSegment(AlgorithmHelper.a(GetCenter(), inner, fromAngle), new Size(inner, inner), 0.0, false, SweepDirection.Counterclockwise, true));
		}

		figure.Segments.Add(new LineSegment(AlgorithmHelper.a(GetCenter(), outer, fromAngle), true));
		figure.IsClosed = true;
		PathGeometry geometry = new PathGeometry();
		geometry.Figures.Add(figure);
		return geometry;
	}
}
