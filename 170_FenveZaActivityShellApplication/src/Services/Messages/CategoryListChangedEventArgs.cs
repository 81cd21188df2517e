using System;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Event args published that include category and new message information.
    /// </summary>
    public class CategoryListChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor where new message categories have been added dynamically.
        /// </summary>
        /// <param name="reason">Reason why list has changed.</param>
        public CategoryListChangedEventArgs(ListChangeReason reason)
        {
            // Category stays null with this constructor, so handlers must check it before use.
            // Only the two-argument constructor sets it.
            Reason = reason;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="reason">Reason why list has changed.</param>
        /// <param name="cat">Message category that has been added.</param>
        public CategoryListChangedEventArgs(ListChangeReason reason, MessageCategory cat)
        {
            // Category is stored as given and is still null if cat is null.
            Reason = reason;
            Category = cat;
        }

        /// <summary>
        /// Gets the reason why the category list has changed.
        /// </summary>
        public ListChangeReason Reason { get; private set; }
        
        /// <summary>
        /// Gets the message category added.
        /// </summary>
        public MessageCategory Category { get; private set; }
    }
}
