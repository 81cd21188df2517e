namespace FenveZa.ActivityShell.Contracts.Application.Objects
{
    /// <summary>
    /// The selected object and its context may be of any type, so consumers must check the type
    /// before casting.
    /// </summary>
    public interface ISelection
    {
        object SelectedObject { get; } // not necessarily a drive, any object can be selected.
        object SelectionContext { get; } // not necessarily a drive, any object can be selected.
        /// <summary>
        /// When true, consumers should not change the selected object.
        /// </summary>
        bool IsReadOnly { get; }        
    }
}
