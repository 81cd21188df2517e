using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.ProjectActivity.Workspace;
using ParameterViews.Tests;
using Xunit;

namespace Autotune.Tests
{
    /// <summary>
    /// The project workspace (083) from the program's composition. Its WPF view is not made on Mono: the ribbon's panel
    /// toggles (083's ViewTabHelper, one for each of the workspace's OrderedPanels) are followed as they call the
    /// workspace, toggling by the panel's InternalName and checked by IsToolWindowOpen.
    /// </summary>
    public class ProjectWorkspaceTests
    {
        // 018's monitoring strip starts hidden, so the workspace makes no window for it until its toggle is pressed.
        [Fact]
        public void MonitoringPanelToggle_ShowsThePanel_ThenHidesIt()
        {
            var workspace = HostComposition.Start().GetExportedValue<IWorkspaceManager>("Virgo.Activity.Project.WorkspaceManager");
            var monitoring = workspace.OrderedPanels.Single(p => p.GetType().Name == "MonitoringPanel");
            Assert.Equal(DockVisiblity.Hide, monitoring.DockVisibility);
            Assert.False(workspace.IsToolWindowOpen(monitoring.InternalName));

            Assert.True(workspace.ToggleToolWindowVisibility(monitoring.InternalName));
            Assert.True(workspace.IsToolWindowOpen(monitoring.InternalName));
            Assert.Contains(workspace.ToolWindows, w => w.Identifier == monitoring.InternalName && w.DisplayName == monitoring.Title && w.IsOpen);

            Assert.True(workspace.ToggleToolWindowVisibility(monitoring.InternalName));
            Assert.False(workspace.IsToolWindowOpen(monitoring.InternalName));
        }

        // 017's custom-view panel starts AutoHide, so the workspace's start (whose WPF view is not made here) opens its
        // window while the panel has no title or content. When a custom view is activated, 017's host control sets the
        // panel's title and content and asks it to open (Open is internal to 017); the window then shows that title. Its
        // content reaches only the WPF tab, not observable here.
        [Fact]
        public void CustomViewPanel_TitleSetAfterStart_ShowsInItsWindow()
        {
            var workspace = HostComposition.Start().GetExportedValue<IWorkspaceManager>("Virgo.Activity.Project.WorkspaceManager");
            var panel = workspace.OrderedPanels.OfType<ConnectCustomViewPanel>().Single();
            Assert.Equal(DockVisiblity.AutoHide, panel.DockVisibility);
            Assert.True(workspace.ActivateToolWindow(panel.InternalName, false));

            panel.Title = "Custom view";
            panel.Content = new object();
            typeof(ConnectCustomViewPanel).GetMethod("Open", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, null);
            Assert.True(workspace.IsToolWindowOpen(panel.InternalName));
            Assert.Contains(workspace.ToolWindows, w => w.Identifier == panel.InternalName && w.DisplayName == "Custom view" && w.IsOpen);
        }

        // A drive's dashboard (093) selects its drive's tab when it opens and hands itself to the selection manager, as the
        // other views do: the selection the properties panel (077) shows is then that drive.
        [Fact]
        public async Task OpeningADrivesDashboard_SelectsTheDrive()
        {
            var program = HostComposition.Start();
            var views = program.GetExportedValue<IViewManager>("Virgo.Activity.Project.ViewManager");
            var drive = SampleDevices.ProjectDrive((await SampleDevices.Catalogue()).GetClassifier(5, 2));

            Opened(views, () => views.CreateView(views.GetViewInfo("Virgo.Views.Common.ProjectDriveDashboard"), drive, null)).Single().Initialise();
            Assert.Same(drive, program.GetExportedValue<ISelectionManager>().CurrentSelection);
        }

        // A drive added to the project (079's new drive task and network scan, 081's new project) or current when the project
        // opens gets the initial view its tree (079) names; the landing page is the workspace's own, opened at its start.
        // The drive's tree is not made on Mono (079's factory asks for WPF's Application), and no view of the tree is an
        // initial view, so nothing opens here (the landing page's view model, WPF's, would fail to load).
        [Fact]
        public async Task AddingADrive_OpensNoLandingPage()
        {
            var program = HostComposition.Start();
            var drive = SampleDevices.ProjectDrive((await SampleDevices.Catalogue()).GetClassifier(5, 2));

            Assert.Empty(Opened(program.GetExportedValue<IViewManager>("Virgo.Activity.Project.ViewManager"),
                () => program.GetExportedValue<IProjectWorkspace>().OpenInitialViewsForDrive(drive)));
        }

        /// <summary>The views the project's view manager makes while the action runs (the workspace, WPF's, would add them).</summary>
        private static List<IView> Opened(IViewManager views, Action open)
        {
            var opened = new List<IView>();
            EventHandler<ViewEventArgs> created = (s, e) => opened.Add(e.View);
            views.ViewCreated += created;
            try
            {
                open();
            }
            finally
            {
                views.ViewCreated -= created;
            }
            return opened;
        }
    }
}
