/*
 * Declares a notification as a type paired with a message.
 */
namespace FenveZa.Setup.Services.Notifications {
	public interface INotification {
		NotificationType Type { get; }
		string Message { get; }
	}
}
