namespace FenveZa.Setup.Services.Notifications
{
    /// <summary>
    ///     Represents the arguments for a Notification
    /// </summary>
    public class Notification : INotification
    {
        /// <summary>
        ///     Gets the notification type for this instance.
        /// </summary>
        public NotificationType Type { get; }

        /// <summary>
        ///     Gets the message to be sent (and potentially displayed).
        /// </summary>
        public string Message { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Notification" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="message">The message.</param>
        public Notification(NotificationType type, string message)
        {
            // Both values are set only here, so a notification never changes after it is built. A
            // null message is stored as given.
            Type = type;
            Message = message;
        }
    }
}
