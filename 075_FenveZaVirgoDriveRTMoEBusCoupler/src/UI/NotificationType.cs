/*
 * Severity of a Notification; Progress is the default value.
 */
namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.UI
{
    public enum NotificationType
    {
        Progress,
        Success,
        Error
    }
}
