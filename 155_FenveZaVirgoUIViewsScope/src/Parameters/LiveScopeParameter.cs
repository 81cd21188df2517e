using FenveZa.Devices;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters;

namespace FenveZa.Virgo.UI.Views.Scope.Parameters
{
    /// <summary>
    /// A scope set-up parameter of the view's drive, found by name and followed live.
    /// </summary>
    public class LiveScopeParameter : LiveToolParameter
    {
        public LiveScopeParameter(string parameterName, IDevice device) : base(parameterName, device)
        {
        }
    }
}
