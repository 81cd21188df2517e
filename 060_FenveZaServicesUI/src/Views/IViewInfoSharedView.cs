/*
 * A view info that names a view implementation by id.
 */
namespace FenveZa.Services.UI.Views
{
    public interface IViewInfoSharedView
    {
        string ViewImplId { get; }
    }
}
