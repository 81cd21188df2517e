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
    }

    #endregion Enum DriveModeType
}
