/*
 * Marks where a diagonal curve segment ends; None means that side has no diagonal.
 */
namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public enum DiagonalEndType
    {
        None,
        Min,
        Neg,
        Zero,
        Pos,
        Max,
    }
}
