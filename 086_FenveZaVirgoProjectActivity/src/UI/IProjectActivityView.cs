using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// The view info of a view the project activity opens in its workspace; view infos export themselves under this contract.
    /// </summary>
    public interface IProjectActivityView : IViewInfo
    {
    }
}
