using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Comms.Tests;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Application.Files;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.CommandLine;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.DeviceSupport;
using FenveZa.Parameters.Values;
using FenveZa.Services.Database.MarvinDeviceData;
using FenveZa.Services.Database.MarvinDeviceData.UI;
using FenveZa.Services.Devices.DeviceManager;
using FenveZa.Services.UI.UserUnitManager;
using FenveZa.Services.UI.Workspace;
using FenveZa.Setup.Telemetry;
using FenveZa.Virgo.Project.Drives.Management;
using FenveZa.Virgo.Project.Projects.Archiver;
using FenveZa.Virgo.Project.Projects.FileHandling;
using FenveZa.Virgo.Project.Projects.Management;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity.Drives.Tools;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using FenveZa.Virgo.ProjectActivity.UI.Management;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace ProjectDrives.Tests
{
    // Projects as the program composes them: the project manager and factory (081), the drive factory (079) over the
    // device manager (046) and the device database (043) on the sample catalogue; the shell's services are mocks.
    public class ProjectFileTests
    {
        private static readonly string Root = SampleDevices.TempFile("Projects");

        private static async Task<CompositionContainer> Compose()
        {
            await SampleDevices.Catalogue();
            var container = new CompositionContainer(new TypeCatalog(typeof(ProjectManager), typeof(ProjectFactory), typeof(ProjectFileExtension),
                typeof(ProjectFilenameValidator), typeof(ParfileArchiver), typeof(ProjectManager).Assembly.GetType(typeof(ProjectManager).Namespace + ".ArchiveManager"),
                typeof(DriveFactory), typeof(DeviceManager), typeof(DeviceFeatureManager), typeof(MarvinDeviceDatabase), typeof(DriveFolderNameGenerator), typeof(UserUnitManager)));
            container.ComposeExportedValue(Mock.Of<ICommandManager>(m => m.Commands == new CommandCollection()));
            container.ComposeExportedValue("Virgo.Activity.Project.WorkspaceManager", Mock.Of<IWorkspaceManager>());
            void Add<T>() where T : class => container.ComposeExportedValue(Mock.Of<T>());
            Add<IRecentFileManager>(); Add<IOnlineManager>(); Add<ISelectionManager>(); Add<IActivitySwitcher>(); Add<IProgressOverlay>(); Add<IEthernetModuleUpdater>();
            Add<ICommsAddressDescriber>(); Add<IDriveVisualStructureFactory>(); Add<IProjectTreeFactory>(); Add<IConnectionManager>();
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            return container;
        }

        // A project with a drive made as the program makes one (its new-drive settings through the drive factory), its
        // maximum speed changed and saved, opens again with that drive, value and address, and a value read through the
        // reopened drive's address comes from the drive stand-in. A drive file keeps no TCP port: the stand-in listens on the
        // default one, at a loopback address of its own (FirmwareTransfer.Tests' stand-in may hold 127.0.0.1's at the same
        // time). (Creating and closing a project cannot run on Mono: the OEM project extension and the offline step
        // call Dispatcher overloads Mono lacks.)
        [Fact]
        public async Task ProjectWithNewDrive_ValueChangedAndSaved_OpensWithSameDriveValueAndAddress()
        {
            Environment.SetEnvironmentVariable("COMMS_TESTS_DRIVE_PORT", CommsAddress.DefaultTcpPort.ToString());
            Environment.SetEnvironmentVariable("COMMS_TESTS_DRIVE_HOST", "127.0.0.2");
            using var standIn = new DriveFixture();
            var container = await Compose();
            if (Directory.Exists(Path.Combine(Root, "Line"))) Directory.Delete(Path.Combine(Root, "Line"), true);
            // As a new project is laid out: its folder with a devices folder, and a project file.
            var folder = Directory.CreateDirectory(Path.Combine(Root, "Line", "devices")).Parent.FullName;
            // The shell's data folder as 046 lays it out, with its drive groups.
            string data = Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(ProjectFileTests).Assembly.CodeBase).LocalPath), "data");
            if (SystemInfo.DataFilesPath == null) SystemInfo.SetPaths(Root, Root, data, Root, Root, Root, Root, Root, new CommandLineArgs(new string[0]));
            var file = Path.Combine(folder, "Line.ctproject");
            File.WriteAllText(file, "<Virgo.Project Version=\"1\" Guid=\"" + System.Guid.NewGuid() + "\" Creation=\"\"><Description/><Author/><Notes/><Location/></Virgo.Project>");
            var factory = container.GetExportedValue<IProjectFactory>();
            var project = factory.CreateProjectFromFiles(file);
            // An Ethernet drive: its file is written as version 3 (serial drives' as 4).
            var context = new NewDriveContext("Pump", DeviceSupportProvider.DeviceProvider.GetClassifier(5, 2), null) { ConnectionSettings = new ConnectionSettings(standIn.Address, 0) };
            var drive = container.GetExportedValue<IDriveFactory>().CreateDrive(project, context);
            project.AddDrive(drive);
            var speed = drive.Parameter(1, 6).Value.AsDecimal - 100;
            drive.Parameter(1, 6).Value = new PValue(speed);

            var classifier = drive.Classifier;
            project.Save();
            ((System.IDisposable)project).Dispose();
            var opened = factory.CreateProjectFromFiles(file);

            var again = Assert.Single(opened.Devices);
            Assert.Equal(new object[] { "Line", classifier, speed }, new object[] { opened.Name, again.Classifier, again.Parameter(1, 6).Value.AsDecimal });
            Assert.Equal(new[] { "Pump", "Pump" }, new[] { again.DisplayName, new DirectoryInfo(((FenveZa.Core.Data.CTItem)again).FilePath).Name });
            var address = ((IConnectionSettingsProvider)again).Settings.Address;
            Assert.Equal(standIn.Address, address);
            Assert.Equal(T_RESPONSE_STATUS.OK, SynchronousCommunications.Read(FenveZa.CommsServer.Protocol.EthernetProtocol(), address, new ECMPReadRequest(DriveFixture.Menu, DriveFixture.Parameter), out var read));
            Assert.Equal(DriveFixture.Value, read.ParameterValues[0].Value.INTData);
        }

        // A project opened from its file, whose folder can no longer be made when it is saved (a file now stands where the
        // folder was), is not reported as saved: Save throws rather than returning as if the project had been written.
        [Fact]
        public async Task ProjectSavedWhereItsFolderCannotBeMade_SaveFails()
        {
            var container = await Compose();
            var folder = Path.Combine(Root, "Moved");
            if (File.Exists(folder)) File.Delete(folder);
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(Path.Combine(folder, "devices"));
            var file = Path.Combine(folder, "Moved.ctproject");
            File.WriteAllText(file, "<Virgo.Project Version=\"1\" Guid=\"" + System.Guid.NewGuid() + "\" Creation=\"\"><Description/><Author/><Notes/><Location/></Virgo.Project>");
            var project = container.GetExportedValue<IProjectFactory>().CreateProjectFromFiles(file);
            Directory.Delete(folder, true);
            File.WriteAllText(folder, string.Empty);

            Assert.ThrowsAny<IOException>(() => project.Save());
        }
    }
}
