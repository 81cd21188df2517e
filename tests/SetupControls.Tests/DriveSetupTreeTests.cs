using System.Linq;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace SetupControls.Tests
{
    /// <summary>The drive setup workspace's tool tree, built as 018's full workspace drive builds it, for the sample SD200.</summary>
    public class DriveSetupTreeTests
    {
        // Root tools come from the drive setup factories the drive supports, in tool order (maintenance is never
        // supported, the onboard node needs an internal slot); each node's children from the factories parented on
        // its guid. Solutions shows only with a solution for the product (none for family 5); Options only when a
        // slot holds a module, whose node then lists the option's dashboard; the diagnostics node lists drive diagnostics,
        // destination conflicts and the onboard scope. Backup mode (4) hides the motor tool, limits, download, auto-tune and
        // performance tuning.
        [Fact]
        public async Task ToolTree_ListsSupportedTools_UnderTheirParents()
        {
            var provider = await SampleDevices.Catalogue();
            var device = provider.GetDevice(provider.GetClassifier(5, 2));
            device.Mode = new Mode("RFC-A", 2); // the sample data lists no modes; a project drive always has one
            var drive = new Mock<IWorkspaceDrive>();
            drive.Setup(d => d.Device).Returns(device);
            drive.Setup(d => d.DeviceDataFolder).Returns(System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString()));
            var tools = new ToolCollection(drive.Object);
            tools.PopulateTools<IDriveSetupToolFactory>();
            string[] Names(System.Collections.Generic.IEnumerable<IToolInfo> infos) => infos.Select(t => t.GetType().Name).ToArray();

            Assert.Equal(new[] { "SetupToolInfo", "OptionsToolInfo`1", "SolutionsToolInfo", "WorkspaceScopeToolInfo", "TerminalToolInfo", "DiagnosticsToolInfo" }, Names(tools));
            var setup = tools[0];
            Assert.Equal(new[] { "DriveConfigurationToolInfo", "DriveSetupMotorToolInfo", "ReferencesToolInfo", "LimitsToolInfo", "DownloadToolInfo", "DriveSetupAutotuneToolInfo",
                "DriveSetupMotorLoadInertiaToolInfo", "PerformanceTuningToolInfo", "FinaliseToolInfo" }, Names(setup.Children));
            Assert.Equal(new[] { "DriveDiagnosticsToolInfo", "DestinationConflictsToolInfo", "OnboardScopeToolInfo" }, Names(tools[5].Children));
            Assert.True(setup.Children.All(c => c.Parent == setup)); // (xunit would print a tool info through its WPF content)
            Assert.Empty(tools[2].Children);
            // The inertia tool needs a closed loop with feedback, performance tuning the control word override.
            Assert.Equal(new[] { true, false, false, true, true, true }, tools.Select(t => t.Visible));
            Assert.Equal(new[] { true, true, true, true, true, true, false, false, true }, setup.Children.Select(c => c.Visible));

            device.Slot(1).Device = provider.GetDevice(provider.GetClassifier(Products.SafetyFamily, 502));
            tools.PopulateTools<IDriveSetupToolFactory>();
            var slot = tools[1].Children.Single();
            Assert.True(tools[1].Visible && slot.Visible);
            Assert.Equal(new[] { "DefaultOptionDashboardToolInfo" }, Names(slot.Children));

            device.Mode = new Mode("Backup", 4);
            drive.Raise(d => d.CheckDriveConfiguration += null, System.EventArgs.Empty);
            Assert.Equal(new[] { true, false, false, false, false, false, false, false, true }, tools[0].Children.Select(c => c.Visible));
        }
    }
}
