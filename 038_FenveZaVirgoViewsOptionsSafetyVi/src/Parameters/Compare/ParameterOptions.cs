/*
 * Two parameter options; All is zero, so it is the enum default.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare
{
    enum ParameterOptions
    {
        All = 0,
        Writable,
    }
}
