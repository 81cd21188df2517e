namespace FenveZa.ActivityShell.Application.Objects
{
    public class SelectionChangingArgs : System.ComponentModel.CancelEventArgs
    {
        private object[] _previousSelections;
        private ISelectionProvider _sourceProvider;

        /// <summary>
        /// Cancel starts false, so the change goes ahead unless a handler sets it. The array is
        /// kept by reference, so a handler that edits its elements edits the caller's array.
        /// </summary>
        public SelectionChangingArgs(ISelectionProvider sourceProvider, object[] previousSelections)
            : base(false)
        {
            _previousSelections = previousSelections;
            _sourceProvider = sourceProvider;
        }

        /// <summary>
        /// Gets the selection manager whose selection is being changed.
        /// </summary>
        public ISelectionProvider Provider
        {
            get { return _sourceProvider; }
        }

        /// <summary>
        /// Gets selections that will be replaced by the new selection.
        /// </summary>
        public object[] PreviousSelections
        {
            get { return _previousSelections; }
        }
    }
}
