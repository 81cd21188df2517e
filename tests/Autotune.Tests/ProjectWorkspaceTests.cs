using System.Linq;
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
    }
}
