/*
 * Two standstill modes; Speed takes value 0, so it is the default.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    public enum StandstillMode
    {
        Speed,
        Position
    }
}
