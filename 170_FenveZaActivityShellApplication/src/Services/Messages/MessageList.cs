using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    /// <summary>
    /// List of messages contained in a log part
    /// </summary>
    public class MessageList : ObservableCollection<IMessage>
    {
    }
}
