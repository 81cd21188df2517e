namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// A message represents a piece of arbitrary text and/or object(s). 
    /// Typically used to display warnings or error messages. Also used
    /// to provide additional context to an error.
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// Position of this message within its list or category; the contract sets no base or
        /// ordering rule.
        /// </summary>
        int Item { get; }

        /// <summary>
        /// When the message was created, used to order and display messages alongside their
        /// severity.
        /// </summary>
        System.DateTime TimeStamp { get; }

        /// <summary>
        /// Severity of the message typically used to prioritise the 
        /// display of messages. Use <see cref="None"/>, <see cref="Information"/>, <see cref="Warning"/>,
        /// <see cref="Error"/>, or <see cref="Critical"/>
        /// </summary>
        MessageSeverity Severity { get; }
        /// <summary>
        /// The primary text or identification of this message. For example, "An error occurred" or some other obvious and useful identification of the event.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Identifies one message even when two messages carry the same text, category and time
        /// stamp.
        /// </summary>
        System.Guid Guid { get; }

        /// <summary>
        /// If not null, then this is a link to more information, knowledgebaes or logs that have information about the event or issue that raised this 
        /// <see cref="Message"/>.
        /// </summary>
        System.Uri Uri { get; }

        /// <summary>
        /// Detail is the extended information contained in a message. This might include additional information that is helpful as 
        /// context - when an exception has been caught, the Exception.ToString method would be required for full details.
        /// </summary>
        string Detail { get; }

        /// <summary>
        /// A name for the <see cref="Application.Services.Messages.IMessageService"/> category where this message is to be posted. It is intended to be 
        /// a human readable label under which this message is filed. If no category is given it will be placed in the "No Category"
        /// category
        /// </summary>
        string Category { get; }
    }
}
