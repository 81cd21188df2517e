using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Comms.Tests;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Common.CommandLine;
using FenveZa.Common.Devices;
using FenveZa.Common.Files;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.DeviceManager;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Transfer.TransferManager;
using FenveZa.Services.Transfer.TransferManager.Advanced;
using FenveZa.Services.TransferManager.UI.Commands;
using FenveZa.Transfers;
using FenveZa.Virgo.Project.Drives.Management;
using FenveZa.Virgo.Project.Drives.Tools;
using Moq;
using ParameterViews.Tests;
using System.Windows.Threading;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.UI;
using FenveZa.Services.Database.MarvinDeviceData.UI;
using FenveZa.Virgo.Project.Dialogs.Services;
using FenveZa.Virgo.Project.Drives.Commands;
using FenveZa.Virgo.Project.Drives.Online;
using FenveZa.Virgo.Project.Projects.Management;
using FenveZa.Virgo.Project.ProjectWorkspace.Activity;
using FenveZa.Virgo.Project.ProjectWorkspace.ViewModels;
using FenveZa.Virgo.Project.Slots.Management;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using Xunit;
using StandInDrive = DriveSimulator.Drive;

namespace Commands.Tests
{
    /// <summary>
    /// A project drive of the sample catalogue (family 5: SD100 = 1, SD200 = 2) made by the program's device manager (046)
    /// over the device database (043), against the drive stand-in started as a given product: a drive made from the link
    /// is identified by the node's identity, and the transfers reach the drive.
    /// </summary>
    [Collection("Drive")]
    public class GoingOnlineTests
    {
        private static readonly string Data = SampleDevices.TempFile("Data");

        static GoingOnlineTests()
        {
            // The program's data folder as 046 lays it out (its drive groups); the user's folders are the test's own.
            string shipped = Path.Combine(Path.GetDirectoryName(new Uri(typeof(GoingOnlineTests).Assembly.CodeBase).LocalPath), "data");
            SystemInfo.SetPaths(Data, Data, shipped, Data, Data, Data, Data, Data, new CommandLineArgs(new string[0]));
        }

        internal static StandInDrive StartAs(int family, int derivative)
        {
            var drive = new StandInDrive(DriveFixture.FreePort(), "1234567890", "Drive stand-in") { Family = family, Derivative = derivative };
            drive.Set(DriveFixture.Menu, DriveFixture.WritableParameter, 3);
            drive.Start();
            return drive;
        }

        private static async Task<(CompositionContainer, StandInTransfers, IDeviceManager)> Compose(StandInDrive drive, params Type[] parts)
        {
            Assert.True(await SampleDevices.Built);
            var container = Shell.Compose(parts.Concat(new[] { typeof(DeviceManager), typeof(MarvinDeviceDatabase), typeof(TransferJobFactory), typeof(TransferManager) }).ToArray());
            var transfers = new StandInTransfers(container, FenveZa.Connection.CommsAddress.CreateIPAddress("127.0.0.1", 0, drive.Port));
            return (container, transfers, container.GetExportedValue<IDeviceManager>());
        }

        /// <summary>A project SD200 at the stand-in's address, as the device manager makes one.</summary>
        internal static IDrive ProjectDrive(IDeviceManager devices, StandInTransfers transfers)
        {
            var drive = devices.CreateDrive(devices.GetSupportedDevice(2, 5));
            ((IConnectionSettingsProvider)drive).Settings.Address = transfers.Settings.Address;
            return drive;
        }

        /// <summary>
        /// Goes online as the user does, with 079's online command through its online manager (validation as a progress
        /// task, then activation queued on the UI thread's dispatcher), on a thread of its own that runs a dispatcher as
        /// the program's UI thread does. Returns the end of the transition the online manager reports, and the progress
        /// overlay's text.
        /// </summary>
        internal static (OnlineTransitionEventArgs, string) GoOnline(CompositionContainer container, IDrive drive)
        {
            OnlineTransitionEventArgs ended = null;
            Exception failed = null;
            var thread = new Thread(() =>
            {
                try
                {
                    var dispatcher = Dispatcher.CurrentDispatcher;
                    SynchronizationContext.SetSynchronizationContext(new DispatcherContext(dispatcher));
                    var frame = new DispatcherFrame();
                    container.GetExportedValue<IOnlineManager>().OnlineTransitionCompleted += (s, e) => { ended = e; frame.Continue = false; };
                    using (new Timer(_ => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false)), null, TimeSpan.FromMinutes(1), Timeout.InfiniteTimeSpan))
                    {
                        Shell.Execute(Shell.Command<OnlineDriveCommand>(container), drive);
                        Dispatcher.PushFrame(frame);
                    }
                }
                catch (Exception e) { failed = e; }
            });
            thread.Start();
            thread.Join();
            Assert.Null(failed);
            Assert.NotNull(ended);
            return (ended, ((ProgressOverlayViewModel)container.GetExportedValue<IProgressOverlay>()).ProgressText);
        }

        /// <summary>WPF's synchronisation context of the UI thread, which Mono's WindowsBase does not implement: work is posted to the dispatcher.</summary>
        private sealed class DispatcherContext : SynchronizationContext
        {
            private readonly Dispatcher _dispatcher;

            internal DispatcherContext(Dispatcher dispatcher) => _dispatcher = dispatcher;

            public override void Post(SendOrPostCallback d, object state) => _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => d(state)));
        }

        /// <summary>The project parts that going online meets, as the program composes them, and the shell's main window stood in.</summary>
        private static readonly Type[] Project =
        {
            typeof(OnlineDriveCommand), typeof(OnlineManager), typeof(ConnectedDriveFinder), typeof(CommsAddressDescriber), typeof(ProjectManager),
            typeof(DriveFactory), typeof(DeviceFeatureManager), typeof(EthernetModuleUpdater), typeof(SlotInspector), typeof(DriveFolderNameGenerator),
            typeof(ProgressOverlayViewModel), typeof(DialogHostService), typeof(FenveZa.ActivityShell.Commands.CommandManager), typeof(ProjectActivity),
            typeof(IActivity).Assembly.GetType("FenveZa.ActivityShell.ActivityManager", true),
        };

        internal static async Task<(CompositionContainer, StandInTransfers, IDeviceManager)> ComposeProject(StandInDrive drive, params Type[] parts)
        {
            var composed = await Compose(drive, Project.Concat(parts).ToArray());
            var mainFrame = new Mock<IActivitySwitchCommandFactory>();
            mainFrame.Setup(f => f.CreateActivitySwitchCommand(It.IsAny<IActivity>()))
                .Returns((IActivity activity) => new Mock<FenveZa.ActivityShell.Commands.Command>(activity.Title, activity.ActivityId, typeof(IActivity)).Object);
            composed.Item1.ComposeExportedValue(mainFrame.As<IActivitySwitcher>().Object);
            composed.Item1.ComposeExportedValue(mainFrame.Object);
            return composed;
        }

        // Going online with 079's online command: its validator compares the drive made from the link with the project
        // drive. Against an SD200 the project SD200 ends Online and Configured (and Configured is undone when it goes
        // offline again); against an SD100 the mismatch is reported (the transition ends with the reason, shown in the
        // progress overlay) and the drive stays offline.
        [Fact]
        public async Task GoingOnline_SD200EndsOnlineAndConfigured_SD100MismatchReported()
        {
            using (var sd200 = StartAs(5, 2))
            using (var sd100 = StartAs(5, 1))
            {
                var (container, transfers, devices) = await ComposeProject(sd200);
                var drive = ProjectDrive(devices, transfers);

                var (ended, _) = GoOnline(container, drive);

                Assert.True(ended.Success, ended.FailureReason);
                Assert.Equal(OnlineState.Online, drive.OnlineState);
                Assert.Equal(ConfigurationState.Configured, drive.ConfigurationState);
                Assert.True(container.GetExportedValue<IOnlineManager>().SetDriveOffline(drive, DriveOfflineOptions.Default));
                Assert.NotEqual(ConfigurationState.Configured, drive.ConfigurationState);

                var (other, elsewhere, devices2) = await ComposeProject(sd100);
                var project = ProjectDrive(devices2, elsewhere);

                var (mismatch, shown) = GoOnline(other, project);

                Assert.False(mismatch.Success);
                Assert.Contains(devices2.GetSupportedDevice(1, 5).DeviceName, mismatch.FailureReason);
                Assert.Contains(project.Classifier.DeviceName, mismatch.FailureReason);
                Assert.Contains(mismatch.FailureReason, shown);
                Assert.Equal(OnlineState.Offline, project.OnlineState);
            }
        }

        // The scan-and-add command starts its own progress overlay and hands the scanned drives to 079's add-drives
        // command with its name as the context: the add-drives command leaves that overlay open for the scan to close.
        [Fact]
        public async Task AddDrives_FromTheScan_LeavesTheScansOverlayOpen()
        {
            using (var sd200 = StartAs(5, 2))
            {
                var (container, _, _) = await ComposeProject(sd200, typeof(AddDrivesToProjectCommand));
                var overlay = (ProgressOverlayViewModel)container.GetExportedValue<IProgressOverlay>();
                overlay.Start("Adding drives");

                ((FenveZa.ActivityShell.Commands.Command)Shell.Command<AddDrivesToProjectCommand>(container)).Execute(
                    new FenveZa.ActivityShell.Commands.CommandContext("ScanAndAddDrivesCommand", null, new FenveZa.Comms.Discovery.INetworkScanDrive[0]));

                Assert.True(overlay.IsVisible);
            }
        }

        // File-to-drive (059's command and 058's job): with the project drive offline the connected drive finder makes
        // the drive from the link, with it online (gone online with 079's online command) the project drive is used;
        // either way the job's temporary device is made from the link, the transfer ends and the file's value is read
        // back from the stand-in.
        [Fact]
        public async Task FileToDrive_ProjectDriveOnlineAndOffline_EndsTransferred_ValuesOnTheDrive()
        {
            using (var sd200 = StartAs(5, 2))
            {
                var (container, transfers, devices) = await ComposeProject(sd200, typeof(TransferFileToPhysicalDriveCommand), typeof(FenveZa.Services.Parameters.ParameterFileService));
                var opener = new Mock<ITransferFileOpener>();
                container.ComposeExportedValue(opener.Object);
                container.ComposeExportedValue(Mock.Of<IFilestorePathHelper>());
                var command = Shell.Command<TransferFileToPhysicalDriveCommand>(container);
                foreach (bool online in new[] { false, true })
                {
                    var drive = ProjectDrive(devices, transfers);
                    if (online) Assert.True(GoOnline(container, drive).Item1.Success);
                    string path = Path.GetTempFileName();
                    var file = new ParameterFile();
                    file.Create(path);
                    file.Classifier = drive.Classifier;
                    file.AddParameter(new FenveZa.Parameters.Parameter(DriveFixture.Menu, DriveFixture.WritableParameter, new PValue(online ? 66 : 77)));
                    file.Save();
                    opener.Setup(o => o.GetUserSelectedFile(TransferType.FileToPhysicalDevice, It.IsAny<string>(), It.IsAny<string[]>())).Returns(path);

                    Shell.Execute(command, drive);

                    Assert.Equal(TransferResult.Success, transfers.Job.Result);
                    Assert.True(sd200.TryGetFile(DeviceFilePaths.DifferenceFromDefaultFile, out byte[] sent));
                    Assert.Equal(online ? 66 : 77, RawParameterFile.FromArray(sent).ConvertToParameterFile().Parameter(DriveFixture.Menu, DriveFixture.WritableParameter).Value.AsInt);
                    File.Delete(path);
                }
            }
        }

        // An advanced download whose write cannot run (the drive on the link is no catalogue product, so the writer has
        // no device to write through) ends failed, as its item shows it when the job reports its end.
        [Fact]
        public async Task AdvancedDownload_WriteFails_EndsFailed()
        {
            using (var unknown = StartAs(0, 0))
            {
                var (container, transfers, devices) = await Compose(unknown, typeof(AdvancedTransferJobFactory));
                // The job's preview continues on the caller's synchronisation context, the UI thread's in the program.
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                var drive = ProjectDrive(devices, transfers);
                var values = new ParameterFile();
                values.Create();
                values.Classifier = drive.Classifier;
                drive.OfflineDrive = ProjectDrive(devices, transfers);
                drive.OfflineDrive.OpenValueProvider(values);
                drive.OpenValueProvider(transfers.Link());
                var job = container.GetExportedValue<IAdvancedTransferJobFactory>().CreateTransferJob(drive, TransferDirection.Download);
                var previewed = new ManualResetEventSlim();
                var ended = new TaskCompletionSource<TransferResult>();
                job.PreviewCompleted += (s, e) => previewed.Set();
                job.TransferCompleted += (s, e) => ended.TrySetResult(job.Result);

                Assert.True(job.Preview());
                Assert.True(previewed.Wait(TimeSpan.FromMinutes(1)));
                Assert.False(job.Start());

                Assert.True(ended.Task.Wait(TimeSpan.FromMinutes(1)), "The job did not end.");
                Assert.Equal(TransferResult.Failed, ended.Task.Result);
            }
        }
    }
}
