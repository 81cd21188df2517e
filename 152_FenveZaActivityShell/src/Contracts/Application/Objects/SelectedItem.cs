namespace FenveZa.ActivityShell.Contracts.Application.Objects
{
  /// <summary>
  /// Setters are protected, so outside callers cannot change the object, context or read-only flag
  /// after construction.
  /// </summary>
  public class SelectedItem : ISelection
  {
    public SelectedItem(object obj, object context, bool isReadOnly = false)
    {
      SelectedObject = obj;
      SelectionContext = context;
      IsReadOnly = isReadOnly;
    }  

    /// <summary>Gets the currently selected object</summary>
    public object SelectedObject { get; protected set; }

    /// <summary>Gets the object that the selection comes from</summary>
    public object SelectionContext { get; protected set; }

    ///<summary>Gets if the selection is read only</summary>
    public bool IsReadOnly { get; protected set; }
  }
}
