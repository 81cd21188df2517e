using System.Collections.ObjectModel;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
  /// <summary>
  /// A collection of messages.
  /// </summary>
  public class MessageList : ObservableCollection<IMessage>
  {
    #region Constructor


    /// <summary>
    /// Observable, so bound views are notified when messages are added or removed.
    /// </summary>
    public MessageList()
    {
    }

    #endregion
  }
}
