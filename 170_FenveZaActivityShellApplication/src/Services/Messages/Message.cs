using System;
using System.Xml.Serialization;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// Message object that can be added to the message service for a ListBox.
    /// </summary>
    public class Message : IMessage
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Message()
        {
            // Each new message gets a fresh Guid, so two messages with the same text stay
            // distinct. The setter is public, so anything that assigns Guid afterwards replaces
            // it.
            Guid = System.Guid.NewGuid();
        }

        #region IMessage Members

        public int Item { get; set; }
        public System.DateTime TimeStamp { get; set; }
        public MessageSeverity Severity { get; set; }
        public string Text { get; set; }
        public System.Guid Guid { get; set; }
        public System.Uri Uri { get; set; }
        public string Detail { get; set; }
        public string Category { get; set; } // which category

        #endregion
    }
}
