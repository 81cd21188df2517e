using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Strings;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Options
{
    #region Enum DriveModeType

    /// <summary>
    /// Display names for these members are looked up through SR, so each member needs a matching
    /// string resource entry.
    /// </summary>
    [EnumTypeDisplayNames(typeof(SR))]
    public enum DriveModeType
    {
        /// <summary>
        /// Hidden from the user's list of selectable modes; it still exists as a value.
        /// </summary>
        [EnumMemberHidden]
        None,
        OpenLoop,
        RfcA,
        RfcS,
        Regen,
        [EnumMemberHidden]
        Combined,
        // Names the autotune's test question and drive-family configurations (112) use for these modes.
        RFC_A = RfcA,
        RFC_S = RfcS,
        Fixed_Boost = OpenLoop,
        OL = OpenLoop,
        CLV = RfcA,
        CLVSRV = RfcS,
        BLVC = OpenLoop,
        AV = RfcA,
        SV = RfcS,
        // A mode of the autotune's test question that no drive mode number gives.
        [EnumMemberHidden]
        Closed_Loop = 6,
    }

    #endregion Enum DriveModeType
}
