/*
 * Phases of an autotune run. ProgressViewModel makes one progress stage for each phase except None
 * and marks the current one as it changes.
 */
using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options
{
    [EnumTypeDisplayNames(typeof (RunStateTypes))]
    internal enum RunStateType
    {
        [EnumMemberHidden]
        None,
        NotStarted,
        InProgress,
        Finished
    }
}
