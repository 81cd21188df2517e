using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options
{
    /// <summary>
    /// The autotune tests the tool offers. The drive's AutoTune value for each test is given nowhere in the
    /// tree, so no numbers are set here and nothing built writes these to the drive.
    /// </summary>
    internal enum AutotuneTestType
    {
        [EnumMemberHidden]
        Unspecified,
        Basic,
        Stationary,
        Rotating,
        Mechanical,
        Locked
    }
}
