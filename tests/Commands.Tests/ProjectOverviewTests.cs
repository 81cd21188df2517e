using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Enums;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Project.Drives.Management;
using Moq;
using Xunit;

namespace Commands.Tests
{
    [Collection("Drive")]
    public class ProjectOverviewTests
    {
        // The project overview (019) as its view model opens it for each drive of the project: the drive's overview (and
        // with it the drive's connection) made for a project SD200, initialised and refreshed over a link to the drive
        // stand-in started as the SD100. The link identifies the drive, so the overview shows the SD100 and the type
        // mismatch; the drive's user slot is shown (no option fitted); the drive's status arrives, so it shows as connected.
        [Fact]
        public async Task Overview_ProjectSD200_StandInSD100_IdentifiedUserSlotShownConnected()
        {
            using (var sd100 = GoingOnlineTests.StartAs(5, 1))
            {
                var (_, transfers, devices) = await GoingOnlineTests.ComposeProject(sd100, typeof(DriveNameAdjuster));
                using (var overview = new DriveOverview(GoingOnlineTests.ProjectDrive(devices, transfers)))
                {
                    overview.Initialise();
                    overview.Refresh();

                    var waited = Stopwatch.StartNew();
                    // The identity and the mismatch it gives arrive on the link's threads, each a moment after the comms.
                    while ((!overview.DriveConnection.HasActiveComms || overview.ClassifierSegment.Mismatch == null) && waited.Elapsed < TimeSpan.FromSeconds(30)) Thread.Sleep(100);
                    Assert.True(overview.DriveConnection.HasActiveComms);
                    Assert.True(devices.GetSupportedDevice(1, 5).EqualsIgnoreVersion(overview.ClassifierSegment.ConnectedValue));
                    Assert.NotNull(overview.ClassifierSegment.Mismatch);
                    Assert.Equal(SlotSegmentCategory.Empty, overview.SlotOverview1.SlotSegmentCategory);
                }
            }
        }

        // The overview's run speed for a drive in RFC-A mode that has no speed feedback parameter: the drive starting
        // and then stopping leaves no caption, and neither step touches the monitor.
        [Fact]
        public void RunSpeed_DriveWithoutSpeedParameter_StartsAndStops()
        {
            var drive = new Mock<IDrive>();
            drive.Setup(d => d.Mode).Returns(new Mode("RFC-A", 2));
            var monitor = new Mock<IValueMonitor>();
            var runSpeed = new ConnectedRunSpeed(drive.Object);
            runSpeed.Initialise(monitor.Object);

            runSpeed.IsRunState = true;
            runSpeed.IsRunState = false;

            Assert.Null(runSpeed.RunSpeedCaption);
            monitor.VerifyNoOtherCalls();
        }
    }
}
