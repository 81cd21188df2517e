using System.ComponentModel;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Passed to a closing view with the reason; a view sets Cancel to keep itself open.
    /// </summary>
    public class ViewClosingEventArgs : CancelEventArgs
    {
        public ViewClosingReason Reason { get; private set; }

        public ViewClosingEventArgs(ViewClosingReason reason)
        {
            this.Reason = reason;
        }
    }
}
