/*
 * Declares a sink for messages with a shorthand method per level, full notifications, and an event
 * for received notifications.
 */
namespace FenveZa.Setup.Services.Notifications {
	using System;

	public interface INotificationManager {
		void Info(string message);
		void Success(string message);
		void Warn(string message);
		void Error(string message);
		void Notify(INotification notification);
		void Notify(NotificationType type, string message);
		event EventHandler<NotificationEventArgs> NotificationReceived;
	}
}
