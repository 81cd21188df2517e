using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading;
using Comms.Tests;
using FenveZa.Common.Files;
using FenveZa.Connection;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Transfer.TransferManager;
using FenveZa.Services.Transfer.TransferManager.Advanced;
using FenveZa.Services.TransferManager.UI.ViewModels;
using FenveZa.Services.TransferManager.UI.Commands;
using FenveZa.Transfers;
using Moq;
using Xunit;

namespace Commands.Tests
{
    /// <summary>
    /// The file-to-drive, advanced download and upload-user-program jobs against the drive stand-in.
    /// </summary>
    [Collection("Drive")]
    public class DriveTransferTests
    {
        private readonly DriveFixture _drive;

        public DriveTransferTests(DriveFixture drive)
        {
            _drive = drive;
        }

        // The file-to-drive command sends the file the user picks to the connected drive: the transfer job writes the
        // file's values to the drive, and the file is left as it was.
        [Fact]
        public void FileToDrive_WritesTheFilesValuesToTheDrive_AndLeavesTheFile()
        {
            var container = Shell.Compose(typeof(TransferFileToPhysicalDriveCommand), typeof(TransferJobFactory), typeof(TransferManager));
            var transfers = new StandInTransfers(container, _drive.Address);
            var opener = new Mock<ITransferFileOpener>();
            var files = new Mock<IParameterFileService>();
            var devices = new Mock<IDeviceManager>();
            container.ComposeExportedValue(opener.Object);
            container.ComposeExportedValue(Mock.Of<IFilestorePathHelper>());
            container.ComposeExportedValue(files.Object);
            container.ComposeExportedValue(devices.Object);
            // The parameter writer imports a device database, which it does not use (043's names WPF imaging types).
            container.ComposeExportedValue<FenveZa.Services.Devices.Database.IDeviceDatabase>(null);
            var command = Shell.Command<TransferFileToPhysicalDriveCommand>(container);
            var drive = transfers.Drive();
            var connected = transfers.Drive();
            connected.Setup(d => d.ValueProvider).Returns(transfers.Link());
            devices.Setup(d => d.CreateBasicDevice(It.IsAny<ConnectionSettings>())).Returns(connected.Object);
            string path = Path.GetTempFileName();
            var file = new ParameterFile();
            file.Create(path);
            file.Classifier = Shell.Product(Products.UnidriveM200);
            file.AddParameter(new FenveZa.Parameters.Parameter(DriveFixture.Menu, DriveFixture.WritableParameter, new PValue(66)));
            file.Save();
            byte[] saved = File.ReadAllBytes(path);
            opener.Setup(o => o.GetUserSelectedFile(TransferType.FileToPhysicalDevice, It.IsAny<string>(), It.IsAny<string[]>())).Returns(path);
            files.Setup(f => f.LoadParameterFile(path, true, drive.Object)).Returns(() => ParameterFile.LoadFile(path));
            _drive.Drive.Set(DriveFixture.Menu, DriveFixture.WritableParameter, 3);

            Shell.Execute(command, drive.Object);

            // The job writes the file's differences from default to the drive in one piece.
            Assert.Equal(TransferResult.Success, transfers.Job.Result);
            Assert.True(_drive.Drive.TryGetFile(DeviceFilePaths.DifferenceFromDefaultFile, out byte[] sent));
            Assert.Equal(66, RawParameterFile.FromArray(sent).ConvertToParameterFile().Parameter(DriveFixture.Menu, DriveFixture.WritableParameter).Value.AsInt);
            Assert.Equal(saved, File.ReadAllBytes(path));
            File.Delete(path);
        }

        // The project's advanced download (079's command opens the advanced transfer dialog on the project): the dialog's
        // view model makes each drive's job through the advanced job factory, previews it and runs it; the project
        // drive's values are written to the connected drive and the drive's item ends transferred.
        [Fact]
        public void AdvancedDownload_WritesTheProjectDriveToTheDrive_AndEndsTransferred()
        {
            // The job's preview continues on the caller's synchronisation context, the UI thread's in the program.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var container = Shell.Compose(typeof(AdvancedTransferDialogViewModel), typeof(AdvancedTransferJobFactory), typeof(TransferJobFactory), typeof(TransferManager));
            var transfers = new StandInTransfers(container, _drive.Address);
            var devices = new Mock<IDeviceManager>();
            container.ComposeExportedValue(devices.Object);
            container.ComposeExportedValue<FenveZa.Services.Devices.Database.IDeviceDatabase>(null);
            var values = new ParameterFile();
            values.Create();
            values.Classifier = Shell.Product(Products.UnidriveM200);
            values.AddParameter(new FenveZa.Parameters.Parameter(DriveFixture.Menu, DriveFixture.WritableParameter, new PValue(55)));
            var offline = transfers.Drive();
            offline.Setup(d => d.ValueProvider).Returns(values);
            var drive = transfers.Drive();
            drive.Setup(d => d.ValueProvider).Returns(transfers.Link());
            drive.Setup(d => d.OfflineDrive).Returns(offline.Object);
            // As 043's drive makes its job.
            drive.As<ITransferableItem>().Setup(d => d.GetTransferJob(It.IsAny<TransferDirection>()))
                .Returns((TransferDirection direction) => container.GetExportedValue<IAdvancedTransferJobFactory>().CreateTransferJob(drive.Object, direction));
            var connected = transfers.Drive();
            connected.Setup(d => d.ValueProvider).Returns(transfers.Link());
            devices.Setup(d => d.CreateBasicDevice(It.IsAny<ConnectionSettings>())).Returns(connected.Object);
            var project = new CTItem();
            project.AddChild((CTItem)drive.Object);
            var dialog = (AdvancedTransferDialogViewModel)container.GetExportedValue<IAdvancedTransferDialog>();

            // As its ShowDialog does before it shows the window; then its start button.
            dialog.Initialise(project, TransferDirection.Download);
            Assert.True(dialog.CanStartTransfer());
            dialog.StartTransfer();

            for (int i = 0; i < 600 && dialog.OverallTransferState != TransferState.Completed; i++)
            {
                Thread.Sleep(100);
            }

            Assert.Equal(TransferState.Completed, dialog.OverallTransferState);
            Assert.Equal(TransferState.Transferred, dialog.DriveItems.Single().OverallTransferState);
            Assert.Equal(TransferResult.Success, dialog.DriveItems.Single().TransferResults);
            Assert.True(_drive.Drive.TryGetFile(DeviceFilePaths.DifferenceFromDefaultFile, out byte[] sent));
            Assert.Equal(55, RawParameterFile.FromArray(sent).ConvertToParameterFile().Parameter(DriveFixture.Menu, DriveFixture.WritableParameter).Value.AsInt);
        }

        // The upload-user-program command reads the drive's user program (found on the drive over its link) into the
        // file the user names.
        [Fact]
        public void UploadUserProgram_ReadsTheDrivesProgramIntoTheChosenFile()
        {
            var type = Type.GetType("FenveZa.Services.TransferManager.UI.Commands.UploadUserProgramCommand, FenveZa.Services.TransferManager.UI", true);
            var container = Shell.Compose(type, typeof(TransferJobFactory), typeof(TransferManager));
            var transfers = new StandInTransfers(container, _drive.Address);
            var saver = new Mock<ITransferFileSaver>();
            container.ComposeExportedValue(saver.Object);
            var command = Shell.Command<FenveZa.ActivityShell.Commands.Command>(container);
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string chosen = Path.Combine(folder, "Pump1.app");
            var drive = transfers.Drive();
            drive.Setup(d => d.ValueProvider).Returns(transfers.Link());
            drive.Setup(d => d.DirectoryName).Returns(folder);
            saver.Setup(s => s.GetUserSelectedSavePath(TransferType.UserProgram, It.IsAny<string>(), Path.Combine(folder, "User Programs"), null)).Returns(chosen);
            var program = new byte[700];
            new Random(7).NextBytes(program);
            _drive.Drive.SetFile(DeviceFilePaths.UserProgramFile, program);

            Assert.True(Shell.CanExecute(command, drive.Object));
            Shell.Execute(command, drive.Object);

            Assert.Equal(TransferResult.Success, transfers.Job.Result);
            Assert.Equal(program, File.ReadAllBytes(chosen));
            Directory.Delete(folder, true);
        }
    }
}
