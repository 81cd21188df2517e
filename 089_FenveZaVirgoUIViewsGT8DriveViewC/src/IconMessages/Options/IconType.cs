/*
 * Icon kinds for messages; each member's name selects the png image file shown.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.IconMessages.Options
{
    public enum IconType
    {
        None,
        Cross,
        Information,
        Tick,
        Warning,
        Task,
        InformationCircle
    }
}
