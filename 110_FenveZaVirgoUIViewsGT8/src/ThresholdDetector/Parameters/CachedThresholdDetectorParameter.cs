using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Parameters
{
    /// <summary>
    /// Cached threshold detector parameter; all behaviour comes from CachedToolParameter.
    /// </summary>
    public sealed class CachedThresholdDetectorParameter : CachedToolParameter
    {
        public CachedThresholdDetectorParameter(string parameterName, IParameters data) : base(parameterName, data) { }
    }
}
