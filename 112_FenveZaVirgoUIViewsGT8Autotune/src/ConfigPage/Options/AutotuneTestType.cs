using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.ConfigPage.Options
{
    /// <summary>
    /// The autotune tests the tool offers. Each member's number is the value the run page writes to the drive's
    /// AutoTune parameter and the drive-family configurations check against its range and mask; the tree gives
    /// none, so they are chosen: 0 no test, then the tests in the order the configurations list them.
    /// </summary>
    internal enum AutotuneTestType
    {
        [EnumMemberHidden]
        Unspecified = 0,
        Stationary = 1,
        Rotating = 2,
        Inertia_1 = 3,
        Inertia_2 = 4,
        FullStationary = 5,
        Mechanical = 6,
        Locked = 7,
        Basic = 8,
        Improved = 9
    }
}
