using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Views.Common.SharedDashboard.ViewModels;

namespace FenveZa.Virgo.Views.Common.ProjectDashboard.ViewModels
{
    /// <summary>
    /// Dashboard of an option module that has no homepage of its own: lists the project homepage views
    /// the project view manager holds for it.
    /// </summary>
    public class ProjectFallbackOptionDashboardViewModel : FallbackOptionDashboardViewModel<IProjectHomepageView>
    {
        protected override string ViewManagerName
        {
            get { return "Virgo.Activity.Project.ViewManager"; }
        }
    }
}
