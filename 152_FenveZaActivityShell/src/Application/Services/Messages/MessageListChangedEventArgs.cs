/*
 * Event data for a change to one category's message list, carrying the reason, the category name
 * and the affected messages.
 */
using System;
using System.Collections.Generic;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
  public class MessageListChangedEventArgs : EventArgs
  {
    public MessageListChangedEventArgs(ListChangeReason reason, string categoryName)
    {
      Reason = reason;
      CategoryName = categoryName;
      // NewItems is never null: this constructor gives an empty list, so handlers can iterate it
      // without a check.
      NewItems = new List<IMessage>();
    }

    public MessageListChangedEventArgs(ListChangeReason reason, string categoryName, IMessage message)
    {
      Reason = reason;
      CategoryName = categoryName;
      // Wraps the single message in a one-item list. A null message still gives a list with Count
      // 1.
      NewItems = new List<IMessage> { message };
    }

    public ListChangeReason Reason { get; private set; }
    public string CategoryName { get; private set; }
    public List<IMessage> NewItems { get; private set; }
  }
}
