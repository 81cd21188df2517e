using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// The view info of a view listed on a device's homepage, by category; view infos export themselves under this contract.
    /// </summary>
    public interface IProjectHomepageView : IViewInfo
    {
    }
}
