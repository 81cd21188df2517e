using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorProfile.Drafts
{
    /// <summary>
    /// A straight line from Point1 to Point2. A value: each draft movement keeps its own copy of the line the
    /// builder moves on segment by segment.
    /// </summary>
    internal struct SegmentLine
    {
        public Point Point1 { get; private set; }

        public Point Point2 { get; private set; }

        /// <summary>
        /// The line starts where it ended and ends the offset further on.
        /// </summary>
        public void Offset(Vector offset)
        {
            Point1 = Point2;
            Point2 = Point2 + offset;
        }

        /// <summary>
        /// The line in fractions of the size (a point at the size's corner is at (1, 1)).
        /// </summary>
        public static SegmentLine Scale(SegmentLine line, Size size)
        {
            return new SegmentLine
            {
                Point1 = new Point(line.Point1.X / size.Width, line.Point1.Y / size.Height),
                Point2 = new Point(line.Point2.X / size.Width, line.Point2.Y / size.Height)
            };
        }

        public override string ToString()
        {
            return string.Format("{0} -> {1}", Point1, Point2);
        }
    }
}
