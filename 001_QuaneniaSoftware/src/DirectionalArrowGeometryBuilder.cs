/*
 * Builds a closed block-arrow path inside a rectangle, pointing toward one of the four
 * GaugePosition sides. The constructor takes the rectangle's opposite corners from
 * AlgorithmHelper.a at 225 and 45 degrees for the given center and radius. CreateGeometry reads
 * that rectangle and the direction only when called, so the setters can still change the result.
 */
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.Gauge;

internal class DirectionalArrowGeometryBuilder : GeometryBuilder
{
	private GaugePosition direction;
	private Rect bounds;

	/// <summary>Gets the arrow direction.</summary>
	public GaugePosition GetDirection()
	{
		return direction;
	}

	/// <summary>Sets the arrow direction.</summary>
	public void SetDirection(GaugePosition value)
	{
		direction = value;
	}

	public Rect GetBounds()
	{
		return bounds;
	}

	public void SetBounds(Rect value)
	{
		bounds = value;
	}

	public DirectionalArrowGeometryBuilder(Point center, double radius, GaugePosition direction)
	{
		Point firstCorner = AlgorithmHelper.a(center, radius, 225.0);
		Point secondCorner = AlgorithmHelper.a(center, radius, 45.0);
		// A Rect built from two points spans them as opposite corners, whatever order they come
		// in.
		SetBounds(new Rect(firstCorner, secondCorner));
		SetDirection(direction);
	}

	public override Geometry CreateGeometry()
	{
		Rect rect = GetBounds();
		PathFigure figure = new PathFigure();
		switch (GetDirection())
		{
		// Top puts the apex at the middle of the top edge, the head across the full width and the
		// top 40 percent of the height, and the shaft in the middle half of the width. Example:
		// bounds at 0,0 of 100 by 100 give (50,0), (100,40), (75,40), (75,100), (25,100), (25,40),
		// (0,40).
		case GaugePosition.Top:
		{
			double headSize = rect.Height * 0.4;
			figure.StartPoint = new Point(rect.Left + rect.Width / 2.0, rect.Top);
			figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Top + headSize), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right - rect.Width / 4.0, rect.Top + headSize), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right - rect.Width / 4.0, rect.Bottom), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left + rect.Width / 4.0, rect.Bottom), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left + rect.Width / 4.0, rect.Top + headSize), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Top + headSize), true));
			figure.Segments.Add(new LineSegment(figure.StartPoint, true));
			break;
		}
		// Left and Right measure the head along the width and place the shaft in the middle half
		// of the height, running from the head to the opposite side.
		case GaugePosition.Left:
		{
			double headSize = rect.Width * 0.4;
			figure.StartPoint = new Point(rect.Left, rect.Top + rect.Height / 2.0);
			figure.Segments.Add(new LineSegment(new Point(rect.Left + headSize, rect.Top), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left + headSize, rect.Top + rect.Height / 4.0), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Top + rect.Height / 4.0), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Bottom - rect.Height / 4.0), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left + headSize, rect.Bottom - rect.Height / 4.0), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left + headSize, rect.Bottom), true));
			figure.Segments.Add(new LineSegment(figure.StartPoint, true));
			break;
		}
		case GaugePosition.Right:
		{
			double headSize = rect.Width * 0.4;
			figure.StartPoint = new Point(rect.Right, rect.Top + rect.Height / 2.0);
			figure.Segments.Add(new LineSegment(new Point(rect.Right - headSize, rect.Top), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right - headSize, rect.Top + rect.Height / 4.0), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Top + rect.Height / 4.0), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Bottom - rect.Height / 4.0), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right - headSize, rect.Bottom - rect.Height / 4.0), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right - headSize, rect.Bottom), true));
			figure.Segments.Add(new LineSegment(figure.StartPoint, true));
			break;
		}
		// Bottom mirrors Top vertically, with the apex at the middle of the bottom edge.
		case GaugePosition.Bottom:
		{
			double headSize = rect.Height * 0.4;
			figure.StartPoint = new Point(rect.Left + rect.Width / 2.0, rect.Bottom);
			figure.Segments.Add(new LineSegment(new Point(rect.Left, rect.Bottom - headSize), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left + rect.Width / 4.0, rect.Bottom - headSize), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Left + rect.Width / 4.0, rect.Top), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right - rect.Width / 4.0, rect.Top), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right - rect.Width / 4.0, rect.Bottom - headSize), true));
			figure.Segments.Add(new LineSegment(new Point(rect.Right, rect.Bottom - headSize), true));
			figure.Segments.Add(new LineSegment(figure.StartPoint, true));
			break;
		}
		}
		// A direction outside the four cases leaves the figure with no segments and a default
		// start point, so an empty closed figure is returned; in the four cases each outline
		// already ends with a line back to its start.
		figure.IsClosed = true;
		PathGeometry geometry = new PathGeometry();
		geometry.Figures.Add(figure);
		return geometry;
	}
}
