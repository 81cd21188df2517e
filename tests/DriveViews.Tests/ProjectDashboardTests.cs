using System.ComponentModel.Composition.Hosting;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.Views.Common.ProjectDashboard.ViewInfo;
using FenveZa.Virgo.Views.Common.ProjectDashboard.ViewModels;
using Xunit;

namespace DriveViews.Tests
{
    public class ProjectDashboardTests
    {
        // The project's open dashboard commands (078, 079) ask the project view manager, which keeps the project
        // activity's view infos, for the dashboard's view info; the MEF view provider then asks for one IView under its id.
        [Fact]
        public void DriveDashboardIsExportedAsAViewUnderItsProjectViewInfosId()
        {
            var infos = new CompositionContainer(new TypeCatalog(typeof(ProjectDashboardViewInfo)), CompositionOptions.DisableSilentRejection);
            var info = Assert.Single(infos.GetExportedValues<IViewInfo>());
            Assert.IsAssignableFrom<IProjectActivityView>(info);
            Assert.Equal("Virgo.Views.Common.ProjectDriveDashboard", info.ViewId);

            // Its imports are the program's; without them MEF would hide the part, so only the export is looked at.
            var views = new CompositionContainer(new TypeCatalog(typeof(ProjectDriveDashboardViewModel)), CompositionOptions.DisableSilentRejection);
            Assert.Single(views.GetExports<IView>(info.ViewId));
        }
    }
}
