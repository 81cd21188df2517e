namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ParameterControls
{
    /// <summary>
    /// Where a ParameterEditBox puts its caption relative to the value.
    /// </summary>
    public enum ParameterLabelLocation
    {
        Left,
    }
}
