using System;
using System.ComponentModel.Composition.Hosting;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Project.ProjectLandingView.ViewInfo;
using FenveZa.Virgo.Project.ProjectLandingView.ViewModels;
using Xunit;

namespace DriveViews.Tests
{
    public class ViewRegistrationTests
    {
        static ViewRegistrationTests()
        {
            // WPF registers the pack scheme the view infos' image URIs use; without WPF (Mono) it is registered here.
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
        }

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
    }
}
