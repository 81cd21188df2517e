using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autotune.Tests;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Drives;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools;
using Moq;
using Xunit;

// Where the program offers the PLC controlled motion (033) and solar pump (167) setups for a drive.
public class SetupsOfferedTests
{
    // Drive Setup's Solutions entries (069's tool factories; the tree finds them by scanning its assembly's types, which
    // Mono cannot all load, so they are made here) list both for the M700, and 018 opens each as its Connect view (its
    // view replacements), which 017's view info offers for the M700, as the project tree (079) asks it. Neither is
    // listed or offered for the SD200.
    [Fact]
    public async Task BothAreOfferedForTheM700_NeitherForTheSD200()
    {
        var m700 = (await SampleDriveView.Open(0, 1)).Drive;
        var sd200 = (await SampleDriveView.Open()).Drive;
        var views = HostComposition.Start().GetExportedValue<IViewManager>("Virgo.Activity.Project.ViewManager");
        var replacements = typeof(ConnectWorkspaceDriveProvider).Assembly.GetType("FenveZa.Connect.Views.Drive.General.DriveSetup.ViewReplacementFactory", true);
        var replacement = replacements.GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        IViewInfo Opens(IToolInfo tool) => (IViewInfo)replacements.GetMethod("GetViewInfo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(replacement, new object[] { tool });
        var solutions = new[] { "PLCControlledMotion.PLCControlledMotionToolFactory", "SolarPump.SolarPumpToolFactory" }
            .Select(name => (IToolFactory)Activator.CreateInstance(typeof(ToolCollection).Assembly.GetType("FenveZa.Setup.Workspaces.DriveSetup.Tools.Solutions." + name, true), true)).ToArray();
        string[] Offered(IDrive drive)
        {
            var workspaceDrive = new Mock<IWorkspaceDrive>();
            workspaceDrive.Setup(d => d.Device).Returns(drive);
            return solutions.Where(f => f.IsToolSupported(drive)).Select(f => Opens(f.CreateToolInfo(workspaceDrive.Object)))
                .Where(view => ((IDeviceViewInfo)view).IsViewApplicableForDevice(drive)).Select(view => view.ViewId).ToArray();
        }

        Assert.Equal(new[] { "078041BA-622D-485E-8FC4-56CD233E4D1E", "C4FA7955-F581-49F9-BC3E-F6FAA405E2B2" }, Offered(m700));
        Assert.Empty(Offered(sd200));
        Assert.All(new[] { "078041BA-622D-485E-8FC4-56CD233E4D1E", "C4FA7955-F581-49F9-BC3E-F6FAA405E2B2" },
            id => Assert.False(((IDeviceViewInfo)views.GetViewInfo(id)).IsViewApplicableForDevice(sd200)));
    }
}
