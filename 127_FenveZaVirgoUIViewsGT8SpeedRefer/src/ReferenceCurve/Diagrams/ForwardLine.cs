/*
 * Motion line fixed to the forward direction, passing both diagonal end types unchanged to the
 * MotionLine base constructor.
 */
namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public class ForwardLine
        : MotionLine
    {
        public ForwardLine(DiagonalEndType diagonalLeftEnd, DiagonalEndType diagonalRightEnd)
            : base(MotionDirectionType.Forward, diagonalLeftEnd, diagonalRightEnd)
        {
        }
    }
}
