namespace FenveZa.ActivityShell.Application.Objects
{
    /// <summary>
    /// Interface that should be implemented when a view wishes to redirect selection
    /// functionality to another control.
    /// </summary>
    /// <example>
    /// Implement the <see cref="IDelegatingSelectionProvider"/> in class Superview as below:
    /// <code>
    /// public class SuperView : IDelegatingSelectionProvider
    /// {
    ///     public object SelectionProvider
    ///     {
    ///         get { return _listView; }
    ///     }
    /// }
    /// </code>
    /// </example>
    public interface IDelegatingSelectionProvider
    {
        /// <summary>
        /// Property should publish the control that will be used as the selection provider.
        /// </summary>
        object SelectionProvider { get; }
    }
}
