using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Comms.Tests;
using FenveZa.Connection;
using FenveZa.Services.Transfer.TransferManager;
using FenveZa.Common.Devices;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.TransferManager.UI.Commands;
using FenveZa.Services.TransferManager.UI.Dialogs;
using FenveZa.Transfers;
using FenveZa.Virgo.UI.Views.Scope.Commands;
using FenveZa.Virgo.UI.Views.Scope.Common;
using Moq;
using Xunit;

namespace Commands.Tests
{
    public class TransferCommandsTests
    {
        [Fact]
        public void FileToDrive_PicksFileForDriveOrTakesFileUnderDrive_AndDownloadsItToConnectedDrive()
        {
            var container = Shell.Compose(typeof(TransferFileToPhysicalDriveCommand));
            var opener = new Mock<ITransferFileOpener>();
            var paths = new Mock<IFilestorePathHelper>();
            var files = new Mock<IParameterFileService>();
            var dialog = new Mock<ISimpleTransferDialog>();
            var finder = new Mock<IConnectedDriveFinder>();
            container.ComposeExportedValue(opener.Object);
            container.ComposeExportedValue(paths.Object);
            container.ComposeExportedValue(files.Object);
            container.ComposeExportedValue(dialog.Object);
            container.ComposeExportedValue(finder.Object);
            var transfer = Shell.Command<TransferFileToPhysicalDriveCommand>(container);
            // GetTempFileName creates a real empty file, so the picked path exists and
            // GetDirectoryName yields its folder for the last-path check.
            var path = Path.GetTempFileName();
            var parameterFile = new Mock<IParameterFile>().Object;

            // From a connected project drive: the user picks the file, starting where the last one was picked.
            var projectDrive = new Mock<CTItem>();
            // As<IDrive> adds the interface to the same mock, so drive.Object and
            // projectDrive.Object are one instance; the GetLastPath setup keyed on
            // projectDrive.Object therefore matches the drive the command runs on.
            var drive = projectDrive.As<IDrive>();
            drive.Setup(d => d.OnlineState).Returns(OnlineState.Connected);
            paths.Setup(p => p.GetLastPath(FileStoreIdentifiers.ParameterFileStore, projectDrive.Object)).Returns("/last");
            // The opener returns the temp path only when asked with "/last", so the verifications
            // below pass only if the command used the stored last path as its start folder.
            opener.Setup(o => o.GetUserSelectedFile(TransferType.FileToPhysicalDevice, "/last", It.IsAny<string[]>())).Returns(path);
            files.Setup(f => f.LoadParameterFile(path, true, drive.Object)).Returns(parameterFile);
            Shell.Execute(transfer, drive.Object);
            // After the pick, the command stores the picked file's folder, not the file path, as
            // the new last path.
            paths.Verify(p => p.SetLastPath(FileStoreIdentifiers.ParameterFileStore, projectDrive.Object, Path.GetDirectoryName(path)));
            dialog.Verify(d => d.TransferParameterFile(TransferDirection.FileToPhysicalDevice, parameterFile, drive.Object, CloseDialogOptions.UserClose));
            // This drive came from the selection, so the command must not dispose it.
            drive.Verify(d => d.Dispose(), Times.Never);

            // From a parameter file under an offline drive: sent to the drive found connected, which is let go afterwards.
            var offline = Shell.Device<IDrive>(Products.UnidriveM200);
            var file = new Mock<IFileObject>();
            file.Setup(f => f.Parent).Returns(offline.Object);
            file.Setup(f => f.FilePath).Returns(path);
            file.Setup(f => f.FileTypeHint).Returns(KnownFileTypes.TypeP);
            files.Setup(f => f.LoadParameterFile(path, true, offline.Object)).Returns(parameterFile);
            var connected = new Mock<IDevice>();
            connected.Setup(d => d.ConfigurationState).Returns(ConfigurationState.DriveStateQueried);
            // The finder returns the connected mock only for the offline parent and true; the
            // dialog verification below shows the command asked with exactly those.
            finder.Setup(f => f.FindConnectedDrive(offline.Object, true)).Returns(connected.Object);
            Assert.True(Shell.Available(transfer, file.Object));
            Shell.Execute(transfer, file.Object);
            dialog.Verify(d => d.TransferParameterFile(TransferDirection.FileToPhysicalDevice, parameterFile, connected.Object, CloseDialogOptions.UserClose));
            // The finder's instance belongs to the command, which disposes it, unlike the selected
            // drive above.
            connected.Verify(d => d.Dispose());

            // Availability follows the file type hint: the same file with an Unknown hint is not
            // offered.
            file.Setup(f => f.FileTypeHint).Returns(KnownFileTypes.Unknown);
            Assert.False(Shell.Available(transfer, file.Object));
        }

        // Drive to file from a drive and file pair (the parameter compare, the media card and the connect extension pass one):
        // with the project drive offline, the file is read from the connected instance found for it, which is let go afterwards.
        [Fact]
        public void DriveToFile_FromAPairWithTheProjectDriveOffline_ReadsTheConnectedDrive()
        {
            var container = Shell.Compose(typeof(TransferPhysicalDriveToFileCommand));
            var dialog = new Mock<ISimpleTransferDialog>();
            var finder = new Mock<IConnectedDriveFinder>();
            container.ComposeExportedValue(dialog.Object);
            container.ComposeExportedValue(finder.Object);
            // The saver, path helper and parameter file service are bare mocks whose calls are
            // never checked; only the dialog and finder matter here.
            container.ComposeExportedValue(Mock.Of<ITransferFileSaver>());
            container.ComposeExportedValue(Mock.Of<IFilestorePathHelper>());
            container.ComposeExportedValue(Mock.Of<IParameterFileService>());
            var command = Shell.Command<TransferPhysicalDriveToFileCommand>(container);
            var offline = Shell.Device<IDrive>(Products.UnidriveM200);
            var connected = new Mock<IDevice>();
            connected.Setup(d => d.ConfigurationState).Returns(ConfigurationState.DriveStateQueried);
            connected.Setup(d => d.Slots).Returns(new FenveZa.Slots.ISlot[0]);
            finder.Setup(f => f.FindConnectedDrive(offline.Object, true)).Returns(connected.Object);
            var file = new Mock<IParameterFile>().Object;

            // The command's parameter is the pair itself, with the project drive as key and the
            // parameter file as value.
            Shell.Execute(command, new System.Collections.Generic.KeyValuePair<IDevice, IParameterFile>(offline.Object, file));

            dialog.Verify(d => d.TransferParameterFile(TransferDirection.PhysicalDeviceToFile, file, connected.Object, It.IsAny<CloseDialogOptions>()));
            // The offline drive from the pair must never reach the dialog, whatever the direction
            // or options.
            dialog.Verify(d => d.TransferParameterFile(It.IsAny<TransferDirection>(), It.IsAny<IParameterFile>(), offline.Object, It.IsAny<CloseDialogOptions>()), Times.Never);
            connected.Verify(d => d.Dispose());
        }

        // Deploy web pages (069's option dashboard, 096's option homepage name it): offered for an option module, the image
        // the user picks is written to the module by the transfer dialog's web pages job.
        [Fact]
        public void DeployWebpages_WritesThePickedImageToTheOption()
        {
            using (var standIn = new DriveFixture())
            {
                // DeployWebpagesCommand is looked up by full name in the assembly that holds
                // DeployFPGAFirmwareCommand. Passing true makes GetType throw if the name no
                // longer resolves, so the test fails here instead of continuing with a null. The
                // real job factory and manager are composed alongside it.
                var container = Shell.Compose(typeof(DeployFPGAFirmwareCommand).Assembly.GetType("FenveZa.Services.TransferManager.UI.Commands.DeployWebpagesCommand", true), typeof(TransferJobFactory), typeof(TransferManager));
                var transfers = new StandInTransfers(container, standIn.Address);
                var opener = new Mock<ITransferFileOpener>();
                container.ComposeExportedValue(opener.Object);
                // The command is picked from the exported Command values by its Name; Single
                // throws if none or more than one carry that name.
                var deploy = container.GetExportedValues<FenveZa.ActivityShell.Commands.Command>().Single(c => c.Name == "DeployWebpagesCommand");
                var option = new Mock<CTItem>().As<IOption>();
                option.As<IConnectionSettingsProvider>().Setup(o => o.Settings).Returns(transfers.Settings);
                option.Setup(o => o.OnlineState).Returns(OnlineState.Online);
                string image = Path.GetTempFileName();
                // The image holds 600 bytes of i cast to byte, so the values wrap: 0 to 255, 0 to
                // 255, then 0 to 87. A truncated or shifted copy would therefore fail the
                // comparison.
                File.WriteAllBytes(image, Enumerable.Range(0, 600).Select(i => (byte)i).ToArray());
                opener.Setup(o => o.GetUserSelectedFile(TransferType.WebpagesImage)).Returns(image);

                Assert.False(Shell.Available(deploy, transfers.Drive().Object));
                Assert.True(Shell.Available(deploy, option.Object));
                Shell.Execute(deploy, option.Object);

                Assert.Equal(TransferResult.Success, transfers.Job.Result);
                Assert.True(standIn.Drive.TryGetFile("/rofs/.image.fsi", out byte[] sent));
                Assert.Equal(File.ReadAllBytes(image), sent);
                File.Delete(image);
            }
        }

        [Fact]
        public void SingleItemDownload_OfferedForLeafItemsAndDevices()
        {
            // The command is built directly, with no container, and is judged only on the selected
            // item.
            var download = new SingleItemDownloadCommand();
            var item = new Mock<ITransferableItem>();

            // A loose mock returns false for HasTransferableChildren, so a leaf item is offered.
            // Once the item reports children it is not, while a device is offered regardless.
            Assert.True(Shell.Available(download, item.Object));
            item.Setup(i => i.HasTransferableChildren).Returns(true);
            Assert.False(Shell.Available(download, item.Object));
            Assert.True(Shell.Available(download, Shell.Device<IDrive>(Products.UnidriveM200).Object));
        }

        // The scope view's upload button: offered for a logger file whose drive's values come over comms (online).
        [Fact]
        public void UploadScopeFile_OfferedWhenTheDriveIsOnline()
        {
            var container = Shell.Compose(typeof(UploadScopeFileCommand));
            container.ComposeExportedValue(Mock.Of<ITransferJobFactory>());
            var upload = Shell.Command<UploadScopeFileCommand>(container);
            var drive = Shell.Device<IDrive>(Products.UnidriveM200);
            // Moq's recursive setup makes Parameter("DateFormat") return a mock whose Value is
            // PValue(0).
            drive.Setup(d => d.Parameter("DateFormat").Value).Returns(new PValue(0));

            // ValueProvider is still null on the loose mock here, so the upload is not offered;
            // giving it a comms value provider makes it available.
            Assert.False(Shell.Available(upload, new LoggerFileData(drive.Object)));
            drive.Setup(d => d.ValueProvider).Returns(Mock.Of<ICommsValueProvider>());
            Assert.True(Shell.Available(upload, new LoggerFileData(drive.Object)));
        }

        // The pickers themselves are WPF file dialogs; the name the save picker proposes is made safe first.
        [Fact]
        public void SavePicker_ReplacesEachRunOfInvalidCharacters()
        {
            // The invalid file name character followed by the directory separator form one run and
            // become a single underscore, and the invalid path character becomes another: Drive,
            // run, 1, run, axis gives Drive_1_axis.
            Assert.Equal("Drive_1_axis", new TransferFileSaver().SanitizeFileName("Drive" + Path.GetInvalidFileNameChars()[0] + Path.DirectorySeparatorChar + "1" + Path.GetInvalidPathChars()[0] + "axis"));
        }
    }
}
