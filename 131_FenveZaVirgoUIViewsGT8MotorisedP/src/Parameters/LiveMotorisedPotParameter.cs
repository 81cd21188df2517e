/*
 * Live, uncached parameter type for this tool, passing the parameter name and data source
 * unchanged to its base class.
 */
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.GT8.MotorisedPot.Parameters
{
    /// <summary>
    /// Live MotorisedPot parameter.
    /// </summary>
    public class LiveMotorisedPotParameter : LiveToolParameter
    {
        public LiveMotorisedPotParameter(string parameterName, IParameters data) : base(parameterName, data) { }
    }
}
