using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Diagnostics;
using FenveZa.Setup.Controls.Devices.DriveDiagnosticsView;
using FenveZa.Setup.Controls.Devices.DriveDiagnosticsView.ViewModels;
using FenveZa.Setup.Controls.Devices.Overview;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics.DriveOverview;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace SetupControls.Tests
{
    // The drive diagnostics tool on the sample SD200: its view model follows the drive's health and shows its trip log
    // (empty entries when the drive has none); while the drive is tripped the tool offers the drive overview the error
    // section, which lists what the other tools say about the trip.
    public class DriveDiagnosticsTests
    {
        [Fact]
        public async Task TrippedDrive_ShowsAsError_AndTheOverviewGetsTheToolsSectionsAboutTheTrip()
        {
            var provider = await SampleDevices.Catalogue();
            var device = provider.GetDevice(provider.GetClassifier(5, 2));
            var health = new Mock<IDriveHealth>();
            health.Setup(h => h.IsHealthy).Returns(true);
            var motorSection = Mock.Of<IToolSection>(s => s.Index == 0);
            var tools = Mock.Of<IToolCollection>(t => t.GetSections(ErrorSection.Guid) == new[] { motorSection });
            var drive = Mock.Of<IWorkspaceDrive>(d => d.Device == device && d.DriveHealth == health.Object && d.Tools == tools);

            var model = new DriveDiagnosticsViewModel(drive);
            Assert.Equal(CTStatus.OK, model.Status);
            Assert.NotEmpty(model.TripLog);
            var info = new DriveDiagnosticsToolInfo(drive);
            Assert.Null(info.GetSection(DriveOverviewControl.Guid));

            var changed = new System.Collections.Generic.List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            health.Setup(h => h.IsTripped).Returns(true);
            health.Raise(h => h.PropertyChanged += null, new PropertyChangedEventArgs(nameof(IDriveHealth.IsTripped)));
            Assert.Contains(nameof(DriveDiagnosticsViewModel.Status), changed);
            Assert.Equal(CTStatus.Error, model.Status);
            var section = Assert.IsType<ErrorSection>(info.GetSection(DriveOverviewControl.Guid));
            Assert.Same(motorSection, Assert.Single(section.Sections));

            // Closed, the model lets go of the drive's health.
            model.Dispose();
            Assert.Equal(CTStatus.None, model.Status);
            Assert.Equal(10, model.TripLog.Count());
        }
    }
}
