using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.ThresholdDetector.Parameters
{
    /// <summary>
    /// Live threshold detector parameter; all behaviour comes from LiveToolParameter.
    /// </summary>
    public class LiveThresholdDetectorParameter : LiveToolParameter
    {
        public LiveThresholdDetectorParameter(string parameterName, IParameters data) : base(parameterName, data) { }
    }
}
