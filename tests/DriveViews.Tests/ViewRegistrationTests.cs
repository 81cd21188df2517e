using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Project.ProjectLandingView.ViewInfo;
using FenveZa.Virgo.Project.ProjectLandingView.ViewModels;
using FenveZa.Virgo.Project.ProjectWorkspace.ViewModels;
using FenveZa.Virgo.ProjectActivity.Workspace;
using ConnectExtensions.Tests;
using Xunit;

namespace DriveViews.Tests
{
    public class ViewRegistrationTests
    {
        // WPF registers the pack scheme the view infos' image URIs use; without WPF (Mono) it is registered here.
        static ViewRegistrationTests() => Wpf.RegisterPackScheme();

        // The MEF view provider (062) creates a view by asking the container for one IView under the view info's id;
        // the project workspace opens the landing page so at its start.
        [Fact]
        public void LandingViewIsExportedAsAViewUnderItsViewInfosId()
        {
            // Its imports are the program's; without them MEF would hide the part, so only the export is looked at.
            var container = new CompositionContainer(new TypeCatalog(typeof(MainViewModel)), CompositionOptions.DisableSilentRejection);
            IViewInfo info = new ProjectLandingViewInfo();

            Assert.Equal("MEFViewProvider", info.ProviderName);
            Assert.Single(container.GetExports<IView>(info.ViewId));
        }

        // A drive view chosen in the project tree (078) and the first views of a new drive or project (079, 081) are
        // opened by the project workspace, which they look up as IProjectWorkspace: it is the one workspace part.
        [Fact]
        public void ProjectWorkspaceIsExportedAsTheProjectWorkspace()
        {
            // Its fields are WPF types, which Mono cannot load, so the part's export attributes are read directly.
            var exports = typeof(ProjectWorkspaceViewModel).GetCustomAttributes(typeof(ExportAttribute), false);

            Assert.Contains(exports, e => ((ExportAttribute)e).ContractType == typeof(IProjectWorkspace) && ((ExportAttribute)e).ContractName == null);
        }
    }
}
