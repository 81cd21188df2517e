/*
 * Picks the view host that should hold a given view.
 */
namespace FenveZa.Services.UI.Views
{
    public interface IViewHostSelector
    {
        IViewHost SelectHost(IView View);
    }
}
