/*
 * Event data giving why a message category list changed. The one-argument constructor leaves
 * Category null, so handlers must check it before use.
 */
using System;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
  public class CategoryListChangedEventArgs : EventArgs
  {
    public CategoryListChangedEventArgs(ListChangeReason reason)
    {
      Reason = reason;
    }

    public CategoryListChangedEventArgs(ListChangeReason reason, MessageCategory cat)
    {
      Reason = reason;
      Category = cat;
    }

    public ListChangeReason Reason { get; private set; }
    public MessageCategory Category { get; private set; }
  }

}
