using System;
using System.Windows;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
  /// <summary>
  /// Carries a message box request to a handler. Answer is the only settable property and receives
  /// the handler's choice.
  /// </summary>
  public class MessageBoxEventArgs : EventArgs
  {
    #region Constructor

    public MessageBoxEventArgs(string text, string detail, MessageBoxButton btn, MessageBoxImage img,
      MessageBoxResult defaultResult, Exception ex = null)
    {
      Exception = ex;
      Text = text;
      Detail = detail;
      Buttons = btn;
      Image = img;
      DefaultResult = defaultResult;
      // Answer stays None until a handler sets it; DefaultResult is kept separately.
      Answer = MessageBoxResult.None;
    }

    #endregion

    #region Properties

    /// <summary>The exception to display</summary>
    public Exception Exception { get; }

    /// <summary>The text to display</summary>
    public string Text { get; }

    /// <summary>The detail to display</summary>
    public string Detail { get; }

    /// <summary>The buttons to provide</summary>
    public MessageBoxButton Buttons { get; }

    /// <summary>The image to display</summary>
    public MessageBoxImage Image { get; }

    /// <summary>The resulting value of the messagebox (settable)</summary>
    public MessageBoxResult Answer { get; set; }

    /// <summary>The result to use as default</summary>
    public MessageBoxResult DefaultResult { get; }

    #endregion
  }
}
