using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.ProjectActivity.UI
{
    /// <summary>
    /// The view info of a view offered on the project ribbon; view infos export themselves under this contract.
    /// </summary>
    public interface IProjectRibbonView : IViewInfo
    {
    }
}
