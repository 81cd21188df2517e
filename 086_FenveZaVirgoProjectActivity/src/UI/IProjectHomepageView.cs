using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// The view info of a view listed on a device's homepage, by category; view infos export themselves under this contract.
    /// The homepages (FenveZa.Virgo.Views.GT8.ProjectHomepage) sort and group them by category.
    /// </summary>
    public interface IProjectHomepageView : IActivityView
    {
    }
}
