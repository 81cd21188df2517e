using System;
using NLog;

namespace FenveZa.Setup.Services.Notifications
{
    /// <summary>
    ///     Passes notifications on to any listener of <see cref="NotificationReceived" />.
    /// </summary>
    public class NotificationManager : INotificationManager
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///     Displays an Information notification
        /// </summary>
        /// <param name="message">The message.</param>
        public void Info(string message)
        {
            // The Info, Success, Warn and Error helpers differ only in the NotificationType they
            // pass.
            Notify(NotificationType.Info, message);
        }

        /// <summary>
        ///     Displays a Success notification
        /// </summary>
        /// <param name="message">The message.</param>
        public void Success(string message)
        {
            Notify(NotificationType.Success, message);
        }

        /// <summary>
        ///     Displays a Warning notification
        /// </summary>
        /// <param name="message">The message.</param>
        public void Warn(string message)
        {
            Notify(NotificationType.Warning, message);
        }

        /// <summary>
        ///     Displays an Error notification
        /// </summary>
        /// <param name="message">The message.</param>
        public void Error(string message)
        {
            Notify(NotificationType.Error, message);
        }

        /// <summary>
        ///     Notifies the specified notification.
        /// </summary>
        /// <param name="notification">The notification to pass up.</param>
        public void Notify(INotification notification)
        {
            // Logged before listeners run, so the trace is written even if a handler throws.
            Logger.Trace($" Type: {notification.Type} -> Message={notification.Message}");

            // With no subscribers the notification reaches only the trace log. Handlers run
            // synchronously, in subscription order.
            NotificationReceived?.Invoke(this, new NotificationEventArgs(notification));
        }

        /// <summary>
        ///     Notifies the specified notification type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        public void Notify(NotificationType type, string message)
        {
            Notify(new Notification(type, message));
        }

        /// <summary>
        ///     Occurs when a notification is received from the service.
        /// </summary>
        public event EventHandler<NotificationEventArgs> NotificationReceived;
    }
}
