/*
 * A fractional graph point scaled to pixels. It also offers the points where it projects onto the
 * bottom edge (y equal to the height) and onto the left edge (x equal to zero).
 */
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Graph
{
    public class ScalablePoint : ScalableGraphElement<Point>
    {
        #region Constructors

        internal ScalablePoint()
        {
        }

        internal ScalablePoint(Point fractionalPoint)
        {
            FractionalElement = fractionalPoint;
        }

        #endregion Constructors

        #region Properties

        public Point Point
        {
            get
            {
                return ScaledElement;
            }
        }

        /// <summary>
        /// With the point at (200, 50) on a 400x200 graph, this gives (200, 200) and YaxisPoint
        /// gives (0, 50). Both are refreshed by the all-properties notification in the base
        /// ScaleElement.
        /// </summary>
        public Point XaxisPoint
        {
            get
            {
                return new Point(ScaledElement.X, ActualSize.Height);
            }
        }

        public Point YaxisPoint
        {
            get
            {
                return new Point(0.0, ScaledElement.Y);
            }
        }

        #endregion Properties

        #region Overrides

        protected override Point CreateScaledElement()
        {
            return ScalePoint(FractionalElement);
        }

        #endregion Overrides
    }
}
