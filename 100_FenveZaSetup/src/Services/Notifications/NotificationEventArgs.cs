using System;

namespace FenveZa.Setup.Services.Notifications
{
    /// <summary>
    /// Event to notify that a new toast notification has been 
    /// sent for the UI to render
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of NotificationEventArgs
        /// </summary>
        /// <param name="notification">Contains the information for a new toast to be rendered</param>
        public NotificationEventArgs(INotification notification)
        {
            // Stored exactly as given; a null notification is not rejected here.
            this.Notification = notification;
        }

        /// <summary>
        /// Gets the current notification that is being sent to the UI
        /// </summary>
        public INotification Notification { get; }
    }
}
