using System;

namespace FenveZa.KeypadSupport.StringDatabase
{
    /// <summary>
    /// Carries a text message with an event. The setter is public, so handlers can replace the
    /// message.
    /// </summary>
    internal class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MessageEventArgs(string message)
        {
            Message = message;
        }
    }
}
