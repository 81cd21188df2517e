namespace FenveZa.ActivityShell.Application.Objects
{
  /// <summary>
  /// An interface for objects that can delegate to another SelectionProvider
  /// when inside a given context
  /// </summary>
  public interface IDelegatingSelectionProvider
  {
    /// <summary>
    /// The ISelectionProvider that can be delegated to within a given context.
    /// </summary>
    object SelectionProvider { get; }
  }
}
