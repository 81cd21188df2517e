using System;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Message that is to be output to an appropriate window.
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// Gets the index of the message in time sequence.
        /// </summary>
        int Item { get; }

        /// <summary>
        /// Gets a .Net Timestamp for date time (to ms resolution)
        /// </summary>
        DateTime TimeStamp { get; }

        /// <summary>
        /// Gets the message severity (information, warning, error etc).
        /// </summary>
        MessageSeverity Severity { get; }

        /// <summary>
        /// Gets the main message text.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets a unique guid for the message.
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Gets uri that can be used to access object that this relates to.
        /// </summary>
        Uri Uri { get; }

        /// <summary>
        /// Gets object that is of interest in relation to the message.
        /// </summary>
        string Detail { get; }

        /// <summary>
        /// Gets the message category associated with this message.
        /// </summary>
        string Category { get;  }
    }
}
