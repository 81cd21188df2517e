/*
 * Lists the curve shapes a diagram can show. Unspecified comes first, so it is the enum's default
 * value.
 */
namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.ReferenceCurve.Diagrams
{
    public enum ReferenceCurveType
    {
        Unspecified,
        PosminUnipolarNonzero,
        PosminUnipolarZero,
        PosminBipolarNonzero,
        PosminBipolarZero,
        NegminUnipolarNonzero,
        NegminUnipolarZero,
        NegminBipolarNonzero,
        NegminBipolarZero,
    }
}
