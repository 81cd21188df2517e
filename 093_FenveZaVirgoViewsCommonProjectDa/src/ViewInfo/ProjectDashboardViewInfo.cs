using System.ComponentModel.Composition;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Views.Common.SharedDashboard.ViewInfo;

namespace FenveZa.Virgo.Views.Common.ProjectDashboard.ViewInfo
{
    /// <summary>
    /// The view info of the project's drive dashboard, the view the project's open dashboard commands ask the
    /// project view manager for. The base exports it as a view info; the project view manager keeps the
    /// project activity's views.
    /// </summary>
    [Export(typeof(IProjectActivityView))]
    public class ProjectDashboardViewInfo : DashboardViewInfo, IProjectActivityView
    {
        /// <summary>
        /// The homepage tooltip the base sets.
        /// </summary>
        public override string Description
        {
            get { return ToolTip as string; }
        }

        public override string ViewId
        {
            get { return "Virgo.Views.Common.ProjectDriveDashboard"; }
        }

        /// <summary>
        /// Opened on demand, by the open dashboard commands.
        /// </summary>
        public override ViewStartup StartupOption
        {
            get { return ViewStartup.Optional; }
        }
    }
}
