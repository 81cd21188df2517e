/*
 * Cached parameter type for this tool that adds nothing to its base, only passing the name and
 * data source.
 */
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Parameters
{
    public sealed class CachedMotorisedPotParameter : CachedToolParameter
    {
        public CachedMotorisedPotParameter(string parameterName, IParameters data) : base(parameterName, data) { }
    }
}
