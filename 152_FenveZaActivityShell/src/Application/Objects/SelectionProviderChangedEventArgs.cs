using System;

namespace FenveZa.ActivityShell.Application.Objects
{
  /// <summary>
  /// Event args to provide to an event handler when notifying that the selection provider changed
  /// </summary>
  public class SelectionProviderChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Constructs SelectionProviderChangedEventArgs
    /// </summary>
    /// <param name="newProvider">The new selection provider</param>
    public SelectionProviderChangedEventArgs(ISelectionProvider newProvider)
    {
      // NewProvider has an internal setter, so only this assembly can replace it; handlers
      // elsewhere see it as read-only.
      NewProvider = newProvider;
    }

    /// <summary>
    /// Contains the new selection provider
    /// </summary>
    public ISelectionProvider NewProvider { get; internal set; }
  }
}
