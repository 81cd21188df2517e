/*
 * Two directions; Forward takes value 0 and so is the default.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public enum Direction
    {
        Forward,
        Reverse
    }
}
