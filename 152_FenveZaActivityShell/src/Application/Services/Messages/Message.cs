using System;
using FenveZa.Core;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
  /// <summary>
  /// Neither constructor sets Item, TimeStamp or Category; they stay 0, DateTime.MinValue and null
  /// until assigned.
  /// </summary>
  public class Message : IMessage
  {
    /// <summary>
    /// Initializes a new empty instance of the <see cref="Message"/> class. 
    /// </summary>
    public Message()
    {
      // Only this constructor assigns a new Guid; the parameterised one leaves Guid.Empty.
      Guid = System.Guid.NewGuid();
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="severity"></param>
    /// <param name="title"></param>
    /// <param name="detail"></param>
    /// <param name="help"></param>
    public Message(MessageSeverity severity, String title, String detail=null, Uri help=null)
    {
      Severity = severity;
      // The title argument is stored as Text.
      Text = title;
      Detail = detail;
      Uri = help;
    }

    #region IMessage Members

    /// <summary>
    /// Index of message.
    /// </summary>
    public int Item { get; set; }

    /// <summary>
    /// Time stamp when the message was created.
    /// </summary>
    public DateTime TimeStamp { get; set; }

    /// <summary>
    /// Severity of the message.
    /// </summary>
    public MessageSeverity Severity { get; set; }

    /// <summary>
    /// Text describing the message.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// ID of the message.
    /// </summary>
    public Guid Guid { get; set; }

    /// <summary>
    /// URI pointing to a resource which details the message.
    /// </summary>
    public Uri Uri { get; set; }

    /// <summary>
    /// Detail describing the context of the message.
    /// </summary>
    public string Detail { get; set; }

    /// <summary>
    /// Category of message, for grouping purposes.
    /// </summary>
    public string Category { get; set; }

    #endregion
  }
}
