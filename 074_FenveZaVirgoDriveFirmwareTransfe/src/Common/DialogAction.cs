/*
 * Lists the states a firmware download dialog can report.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    public enum DialogAction
    {
        NoAction,
        Downloading,
        Downloaded,
        Failed
    }
}
