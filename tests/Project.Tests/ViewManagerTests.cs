using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.ViewManager;
using FenveZa.Services.UI.ViewManager.DefaultProvider;
using FenveZa.Services.UI.ViewManager.Workspace;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.ViewInfo;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.ViewModels;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace Project.Tests
{
    public class ViewManagerTests
    {
        static ViewManagerTests() => StandIns.Install();

        // The project activity's view manager opens a drive's block diagram for one menu, as the project tree's menu node
        // does: the MEF provider lists the view info, creates the view export with the node's arguments and titles it as
        // the node, the host selector wraps it in the host the info requires (as the workspace's view handler does), and
        // releasing the host disposes the view.
        [Fact]
        public async Task BlockDiagramOpensForADriveMenuInItsHost_AndIsReleased()
        {
            var catalogue = await SampleDevices.Catalogue();
            var drive = catalogue.GetDevice(catalogue.GetClassifier(5, 2));
            var container = new CompositionContainer(new TypeCatalog(typeof(ViewManager), typeof(MEFViewProvider), typeof(ViewHostSelector),
                typeof(BlockDiagramsViewInfo), typeof(MainViewModel), typeof(MainViewModel).Assembly.GetType("FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Ribbon.ContextTabManager")));
            SystemInstances.Initialise(container);
            var manager = container.GetExportedValue<IViewManager>();
            manager.Initialise<IProjectActivityView>();
            container.ComposeExportedValue("Virgo.Activity.Project.ViewManager", manager);
            container.ComposeExportedValue(Mock.Of<IRibbonItemFactory>());
            var host = new Mock<IViewHost>().SetupAllProperties().Object;
            container.ComposeExportedValue<IView>("Virgo.UI.Hosts.FilteredViewHost", host);
            container.ComposeExportedValue(Mock.Of<IViewHostInfo>(h => h.HostId == "Virgo.UI.Hosts.FilteredViewHost"));
            var selector = container.GetExportedValue<IViewHostSelector>();
            manager.ViewCreated += (s, e) => Assert.Same(host, selector.SelectHost(e.View));

            var info = manager.GetViewInfo<IDeviceViewInfo>("Virgo.UI.Views.Common.BlockDiagrams");
            Assert.True(info.IsViewApplicableForDevice(drive));
            Assert.False(info.IsViewApplicableForDevice(catalogue.GetDevice(catalogue.GetClassifier(Products.SafetyFamily, 502))));
            manager.CreateView(info, drive, new Dictionary<string, object> { { "MenuNumber", 5 } });
            var view = (MainViewModel)host.HostedView;
            Assert.Same(drive, view.AssociatedObject);
            view.Initialise();
            Assert.Equal(((IViewInfoContextualData)info).GetText(drive, null, view.Arguments), view.Title);
            Assert.Equal(5, view.CurrentMenu);
            Assert.True(view.IsOpenFor(drive, new Dictionary<string, object> { { "MenuNumber", 5 } }));
            Assert.False(view.IsOpenFor(drive, new Dictionary<string, object> { { "MenuNumber", 10 } }));

            manager.ReleaseView(host);
            Assert.Null(view.Device);
        }

        // The global workspace follows the shell's activity: the provider of the current activity at composition, then
        // of each activity switched to; it raises Changing as a switch starts and Changed after it, and passes on the
        // active provider's own workspace changes only.
        [Fact]
        public void ActiveWorkspaceFollowsTheActivitySwitched()
        {
            var switcher = new Mock<IActivitySwitcher>();
            switcher.Setup(s => s.CurrentActivityId).Returns("Virgo.Activity.Project");
            Mock<IWorkspaceProvider> Provider(string activity)
            {
                var provider = new Mock<IWorkspaceProvider> { DefaultValue = DefaultValue.Mock };
                provider.Setup(p => p.ActivityName).Returns(activity);
                return provider;
            }
            var project = Provider("Virgo.Activity.Project");
            var other = Provider("Other");
            var container = new CompositionContainer(new TypeCatalog(typeof(GlobalWorkspaceManager)));
            container.ComposeExportedValue(switcher.Object);
            container.ComposeExportedValue(project.Object);
            container.ComposeExportedValue(other.Object);
            var global = container.GetExportedValue<IGlobalWorkspaceManager>();
            Assert.Same(project.Object.Workspace, global.ActiveWorkspace);

            var events = new List<string>();
            global.ActiveWorkspaceChanging += (s, e) => events.Add("changing");
            global.ActiveWorkspaceChanged += (s, e) => events.Add("changed");
            switcher.Raise(s => s.ActivitySwitching += null, new ActivitySwitchingEventArgs("Virgo.Activity.Project", "Other"));
            switcher.Raise(s => s.ActivitySwitched += null, new ActivitySwitchedEventArgs("Other"));
            Assert.Same(other.Object.Workspace, global.ActiveWorkspace);
            project.Raise(p => p.WorkspaceChanging += null, EventArgs.Empty);
            project.Raise(p => p.WorkspaceChanged += null, EventArgs.Empty);
            other.Raise(p => p.WorkspaceChanged += null, EventArgs.Empty);
            Assert.Equal(new[] { "changing", "changed", "changed" }, events);
        }
    }
}
