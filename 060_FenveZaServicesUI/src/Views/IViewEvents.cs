/*
 * Lifecycle callbacks for a view: activation, deactivation, closing with arguments, and closed.
 */
namespace FenveZa.Services.UI.Views
{
    public interface IViewEvents
    {
        void OnViewActivated();
        void OnViewDeactivated();
        void OnViewClosing(ViewClosingEventArgs args);
        void OnViewClosed();
    }
}
