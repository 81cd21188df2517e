using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.DriveName;
using FenveZa.Connect.Views.ProjectOverview.Connections;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Enums;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Slots;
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

        // A drive whose slot 4 is its onboard slot: the overview's onboard column finds that slot in the project drive,
        // and the drive side's slot 4 connection counts it as shown, so the column does not show the slot as missing.
        [Fact]
        public async Task OnboardSlot_IsShownOnTheProjectAndTheDriveSide()
        {
            using (var sd100 = GoingOnlineTests.StartAs(5, 1)) await GoingOnlineTests.ComposeProject(sd100);
            var onboard = new Mock<ISlot>();
            onboard.Setup(s => s.SlotType).Returns(SlotType.Onboard);
            onboard.Setup(s => s.Number).Returns(4);
            var drive = new Mock<IDrive>();
            drive.Setup(d => d.Slots).Returns(new[] { onboard.Object });
            drive.Setup(d => d.Slot(4)).Returns(onboard.Object);

            Assert.Same(onboard.Object, new InternalSlotOverview().GetVisibleSlot(drive.Object));
            var connection = new SlotConnection(4);
            connection.Refresh(null, drive.Object, null);
            Assert.True(connection.IsVisible);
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

        // A classifier 513 drive keeps its name in five parameters of two characters each; the overview reads each back
        // and shows the name they spell.
        [Fact]
        public void DriveName_Classifier513_JoinsTheTwoCharacterParts()
        {
            var drive = new Mock<IDrive>();
            var names = new[] { "DriveName12", "DriveName34", "DriveName56", "DriveName78", "DriveName910" };
            for (var i = 0; i < names.Length; i++)
            {
                var parameterName = names[i];
                var parameter = new Mock<IParameter>();
                parameter.Setup(p => p.MenuNumber).Returns(11);
                parameter.Setup(p => p.Number).Returns(70 + i);
                drive.Setup(d => d.Parameter(parameterName)).Returns(parameter.Object);
            }
            var driveName = new ConnectedDriveNameHelium(drive.Object);

            var name = "Pump 12   ";
            for (var i = 0; i < names.Length; i++)
            {
                driveName.Update(new ParameterNumber(11, 70 + i), new PValue((long)((name[2 * i] << 8) + name[2 * i + 1])));
            }

            Assert.Equal("Pump 12", driveName.DriveName);
        }
    }
}
