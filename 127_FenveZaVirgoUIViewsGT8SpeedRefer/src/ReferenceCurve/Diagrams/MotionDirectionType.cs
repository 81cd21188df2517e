/*
 * Direction of travel that a motion line shows, forward or reverse.
 */
namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public enum MotionDirectionType
    {
        Forward,
        Reverse,
    }
}
