/*
 * Motion line fixed to the reverse direction, taking only its two diagonal end markers.
 */
namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public class ReverseLine : MotionLine
    {
        public ReverseLine(DiagonalEndType diagonalLeftEnd, DiagonalEndType diagonalRightEnd)
            : base(MotionDirectionType.Reverse, diagonalLeftEnd, diagonalRightEnd)
        {
        }
    }
}
