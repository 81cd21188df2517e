/*
 * Gives speed-reference parameters their own type over the cached tool parameter, passing the name
 * and parameter source straight to the base constructor.
 */
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;


namespace FenveZa.Virgo.UI.Views.GT8.SpeedReferences.Parameters
{
    public class SpeedReferenceParameter : CachedToolParameter
    {
        public SpeedReferenceParameter(string parameterName, IParameters data) : base(parameterName, data)
        {
        }
    }
}
