using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Attributes;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Options;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options
{
    /// <summary>
    /// The run page's messages (texts in RunMessageTypes); the progress view model shows them by the run and result states.
    /// </summary>
    [EnumTypeDisplayNames(typeof(RunMessageTypes))]
    internal enum RunMessageType
    {
        [IconMessageIconType(IconType.Information)]
        LikelyAndMaximumDuration,

        [IconMessageIconType(IconType.Tick)]
        Success,

        [IconMessageIconType(IconType.Cross)]
        TripFailure,

        [IconMessageIconType(IconType.Cross)]
        TimeoutFailure,

        [IconMessageIconType(IconType.Task)]
        ViewPreconditions,

        [IconMessageIconType(IconType.Task)]
        ViewResults
    }
}
