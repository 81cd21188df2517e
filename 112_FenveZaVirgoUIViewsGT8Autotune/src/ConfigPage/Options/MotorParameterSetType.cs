using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options
{
    /// <summary>
    /// The motor parameter set to tune: the standard set, or the one the drive's SelectMotor2Parameters selects.
    /// </summary>
    internal enum MotorParameterSetType
    {
        [EnumMemberHidden]
        Unspecified,
        Standard,
        Motor2
    }
}
