using System;
using System.Collections.Generic;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Event args published that include category and new message information.
    /// </summary>
    public class MessageListChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor where new message categories have been added dynamically.
        /// </summary>
        /// <param name="reason">Reason why list has changed.</param>
        public MessageListChangedEventArgs(ListChangeReason reason, string categoryName)
        {
            // Used when no single message applies. NewItems is an empty list, never null, so
            // handlers can iterate it without a check.
            this.Reason = reason;
            this.CategoryName = categoryName;
            this.NewItems = new List<IMessage>();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reason">Reason why list has changed.</param>
        /// <param name="categoryName">Name of category.</param>
        /// <param name="message">Specific new message.</param>
        public MessageListChangedEventArgs(ListChangeReason reason, string categoryName, IMessage message)
        {
            this.Reason = reason;
            this.CategoryName = categoryName;
            // Wraps the message in a one-element list so both constructors give NewItems the same
            // shape. A null message still gives a list with Count 1.
            List<IMessage> msgs = new List<IMessage>();
            msgs.Add(message);
            this.NewItems = msgs;
        }

        /// <summary>
        /// Gets or sets the reason why list has changed.
        /// </summary>
        public ListChangeReason Reason { get; private set; }
        
        /// <summary>
        /// Gets the name of the category.
        /// </summary>
        public string CategoryName { get; private set; }
        
        /// <summary>
        /// Gets the new items.
        /// </summary>
        public List<IMessage> NewItems { get; private set; }
    }
}
