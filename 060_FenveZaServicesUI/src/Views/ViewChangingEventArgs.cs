namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Raised before the active view changes; View is the view about to become active.
    /// </summary>
    public class ViewChangingEventArgs : ViewEventArgs
    {
        public ViewChangingEventArgs(IView View)
            : base(View)
        {
        }
    }
}
