/*
 * Declares a target that shows a message with its notification type.
 */
namespace FenveZa.Setup.Services.Notifications {
    public interface INotificationDisplay {
        void DisplayNotification(string message, NotificationType type);
    }
}
