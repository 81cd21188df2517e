using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// The view info of a view listed under a device in the project tree; view infos export themselves under this contract.
    /// The drive's tools nodes (FenveZa.Virgo.Project.Drives) list them by category, as activity views.
    /// </summary>
    public interface IProjectTreeView : IActivityView
    {
    }
}
