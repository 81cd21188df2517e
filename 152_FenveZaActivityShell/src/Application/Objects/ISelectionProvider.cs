namespace FenveZa.ActivityShell.Application.Objects
{
  /// <summary>
  /// An interface that represents a selection provider that can provide either 
  /// one or more selected items.
  /// </summary>
  public interface ISelectionProvider
  {
    /// <summary>
    /// Defines the current selected object in this selection provider. Note that setting
    /// this property will clear any other current selection.
    /// </summary>
    object CurrentSelection { get; set; }

    /// <summary>
    /// Defines the current selected objects in this selection provider. Note that setting
    /// this property will clear any other current selection.
    /// </summary>
    object[] CurrentSelections { get; set; }

    /// <summary>
    /// Indicates the number of selected objects in this selection provider.
    /// </summary>
    int SelectionCount { get; }

    /// <summary>
    /// Unselects all items in this selection provider.
    /// </summary>
    void Clear();

    /// <summary>
    /// Occurs immediately before the selection is changed within this selection 
    /// provider.
    /// </summary>
    event SelectionChangingHandler SelectionChanging;

    /// <summary>
    /// Occurs when the selection has been changed within this selection provider.
    /// </summary>
    event SelectionChangedHandler SelectionChanged;
  }

  /// <summary>
  /// Changing args are cancellable and carry the previous selections. Changed args name only the
  /// source provider.
  /// </summary>
  public delegate void SelectionChangedHandler(object sender, SelectionChangedArgs args);
  public delegate void SelectionChangingHandler(object sender, SelectionChangingArgs args);
  public delegate void SelectionProviderChangedHandler(object sender, SelectionProviderChangedEventArgs args);
  /// <summary>
  /// Provider-changing args are cancellable and carry the old and new providers. Provider-changed
  /// args carry only the new provider.
  /// </summary>
  public delegate void SelectionProviderChangingHandler(object sender, SelectionProviderChangingEventArgs args);
}
