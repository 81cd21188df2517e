namespace FenveZa.ActivityShell.Application.Objects
{
  /// <summary>
  /// Control interface for controling what a selection provider's selected objects are.
  /// </summary>
  public interface ISelectionManager : ISelectionProvider
  {
    /// <summary>
    /// Refreshes the current selection from the given provider.
    /// This should be called when the provider does not raise a SelectionChanged event
    /// when its selection has changed.
    /// </summary>
    /// <param name="provider">The ISelectionProvider whose current selection you wish to refresh</param>
    void Refresh(object provider);

    /// <summary>
    /// Tells the ISelectionManger to check whether its selection should be updated from a given
    /// object that is an ISelectionProvider.
    /// </summary>
    /// <param name="delegator">An ISelectionProvider that is a delegator</param>
    void RefreshDelegation(IDelegatingSelectionProvider delegator);

    /// <summary>
    /// Used to test if an object is an ISelectionProvider.
    /// </summary>
    /// <param name="item">The object to test</param>
    /// <returns>True if item is an ISelectionProvider</returns>
    bool IsSelectionProvider(object item);

    /// <summary>
    /// Raised when the ISelectionProvider is changed. i.e. if the ViewA SCM was active and then
    /// the ViewB SCM became the active SCM.
    /// </summary>
    event SelectionProviderChangingHandler ProviderChanging;

    /// <summary>
    /// Raised when the ISelectionProvider has changed
    /// </summary>
    event SelectionProviderChangedHandler ProviderChanged;
  }
}
