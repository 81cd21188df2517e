using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options
{
    /// <summary>
    /// The direction the motor turns in during the test (control words DisabledForward/DisabledReverse...).
    /// </summary>
    internal enum RotateDirectionType
    {
        [EnumMemberHidden]
        Unspecified,
        Forward,
        Reverse,
        NotRequired
    }
}
