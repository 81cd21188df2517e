/*
 * A graph point held in fractional coordinates that is shifted by a fixed pixel offset after it is
 * scaled to the graph's actual size.
 */
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Graph
{
    public class ScalableAxisPoint : ScalableGraphElement<Point>
    {
        #region Constructors

        internal ScalableAxisPoint(Point fractionalPoint, Vector offset)
        {
            FractionalElement = fractionalPoint;
            Offset = offset;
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

        internal Vector Offset { get; set; }

        #endregion Properties

        #region Overrides

        protected override Point CreateScaledElement()
        {
            Point pt = ScalePoint(FractionalElement);
            // The offset is added after scaling, so it stays the same in pixels at any size. For
            // example, fraction (0.5, 0.25) at 400x200 with offset (-5, 0) gives (195, 50).
            pt.Offset(Offset.X, Offset.Y);
            return pt;
        }

        #endregion Overrides
    }
}
