using System.Linq;
using System.Reflection;
using FenveZa.Connect.Extensions.Impl;
using FenveZa.Services.UI.Workspace;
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
    }
}
