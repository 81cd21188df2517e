/*
 * Cancelable event data for a switch from one selection provider to another. Cancel starts false,
 * and only this assembly can reassign either provider.
 */
using System.ComponentModel;

namespace FenveZa.ActivityShell.Application.Objects
{
  public class SelectionProviderChangingEventArgs : CancelEventArgs
  {
    public SelectionProviderChangingEventArgs(ISelectionProvider oldProvider, ISelectionProvider newProvider)
      : base()
    {
      OldProvider = oldProvider;
      NewProvider = newProvider;
    }

    public ISelectionProvider OldProvider { get; internal set; }
    public ISelectionProvider NewProvider { get; internal set; }
  }
}
