using System;

namespace FenveZa.ActivityShell.Application.Objects
{
  /// <summary>
  /// Arguments for SelectionChanged
  /// </summary>
  public class SelectionChangedArgs : EventArgs
  {
    /// <summary>
    /// Only the source provider is carried; read the new selection from it.
    /// </summary>
    public SelectionChangedArgs(ISelectionProvider sourceProvider)
    {
      Provider = sourceProvider;
    }

    /// <summary>
    /// Gets the selection provider that the selection came from.
    /// </summary>
    public ISelectionProvider Provider { get; private set; }
    
  }
}
