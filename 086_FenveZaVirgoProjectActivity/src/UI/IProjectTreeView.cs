using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// The view info of a view listed under a device in the project tree; view infos export themselves under this contract.
    /// </summary>
    public interface IProjectTreeView : IViewInfo
    {
    }
}
