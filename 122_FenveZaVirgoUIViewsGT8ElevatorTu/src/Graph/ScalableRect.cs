/*
 * A rectangle held in fractional coordinates whose location and size are scaled separately. For
 * example, (0.1, 0.2, 0.5, 0.5) at 400x200 becomes (40, 40, 200, 100).
 */
using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.ElevatorTuning.Graph
{
    public class ScalableRect : ScalableGraphElement<Rect>
    {
        public Rect Rect
        {
            get
            {
                return ScaledElement;
            }
        }

        protected override Rect CreateScaledElement()
        {
            Point topLeft = ScalePoint(FractionalElement.Location);
            Size size = ScaleSize(FractionalElement.Size);
            return new Rect(topLeft, size);
        }
    }
}
