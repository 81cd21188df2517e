/*
 * Comparison outcome states; Unknown is zero, so it is the enum default.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare
{
    public enum CompareState
    {
        Unknown = 0,
        Equal,
        Different,
        Bad,
        Duplicate,
    }
}
