/*
 * Cancelable event data raised before a selection changes, carrying the source provider and the
 * selections held until then.
 */
using System.ComponentModel;

namespace FenveZa.ActivityShell.Application.Objects
{
  public class SelectionChangingArgs : CancelEventArgs
  {
    /// <summary>
    /// Cancel starts false through base(false), so a handler sets it to true to veto. The array
    /// reference is stored as given, not copied.
    /// </summary>
    public SelectionChangingArgs(ISelectionProvider sourceProvider, object[] previousSelections)
      : base(false)
    {
      _previousSelections = previousSelections;
      _sourceProvider = sourceProvider;
    }

    public ISelectionProvider Provider
    {
      get { return _sourceProvider; }
    }

    public object[] PreviousSelections
    {
      get { return _previousSelections; }
    }

    #region Private properties

    private object[] _previousSelections;
    private ISelectionProvider _sourceProvider;

    #endregion
  }
}
