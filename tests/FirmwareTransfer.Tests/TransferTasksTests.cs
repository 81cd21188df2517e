/*
 * Checks transfer tasks that find their services through a MEF container. The program backup and
 * restore commands must hand the user's chosen file to the transfer dialog. The parameter file
 * finder must filter a folder by extension. The SML deploy view model must reject bad files before
 * it touches the connection manager. Each test registers mocks in the container, and the code
 * under test reaches them through the static locator set in the constructor.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Services.Devices.Transfer;
using FenveZa.Services.Transfer;
using FenveZa.Transfers;
using FenveZa.Virgo.Drive.RTMoEBusCoupler.UI;
using Moq;
using Xunit;

namespace FirmwareTransfer.Tests
{
    /// <summary>154's program backup/restore commands and parameter file finder; 075's SML deploy up to the connection.</summary>
    public class TransferTasksTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh container.
        /// </summary>
        private readonly CompositionContainer _container = new CompositionContainer();

        public TransferTasksTests()
        {
            // SystemInstances is static, so the constructor points it at the current test's
            // container before each test runs.
            SystemInstances.Initialise(_container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(_container);
        }

        [Fact]
        public void ProgramBackupAndRestore_SendTheChosenFileThroughTheTransferDialog()
        {
            var drive = Mock.Of<IDevice>();
            var dialog = new Mock<ISimpleTransferDialog>();
            _container.ComposeExportedValue(dialog.Object);
            // The saver answers backup.bin only for exactly these arguments; any other call
            // returns null, which the verify below would catch.
            _container.ComposeExportedValue(Mock.Of<ITransferFileSaver>(s => s.GetUserSelectedSavePath(TransferType.ProgramTransfer, "", "", null) == "backup.bin"));
            _container.ComposeExportedValue(Mock.Of<ITransferFileOpener>(o => o.GetUserSelectedFile(TransferType.ProgramTransfer) == "restore.bin"));

            // Both commands take the device as their parameter and run straight through against
            // the mocks.
            BackupTasks.BackupProgramsCommand.Execute(drive);
            RestoreTasks.RestoreProgramsCommand.Execute(drive);

            // Backup reads from the device into the saved path, and restore writes the opened file
            // to it; both leave the dialog for the user to close.
            dialog.Verify(d => d.TransferFile(TransferType.ProgramTransfer, TransferDirection.FromDevice, "backup.bin", drive, CloseDialogOptions.UserClose));
            dialog.Verify(d => d.TransferFile(TransferType.ProgramTransfer, TransferDirection.ToDevice, "restore.bin", drive, CloseDialogOptions.UserClose));
        }

        [Fact]
        public void GetValidCTFiles_ListsTheFolder_sParameterFilesOfAnExtension()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Only the .param and .DAT files are expected to count as parameter files, and the
            // .txt file must be left out.
            foreach (var name in new[] { "a.param", "b.DAT", "c.txt" })
            {
                File.WriteAllText(Path.Combine(folder, name), "");
            }

            // The names are sorted because the order of a directory listing is not fixed.
            Assert.Equal(new[] { "a.param", "b.DAT" }, CommonFileTasks.GetValidCTFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            // The filter ".dat" matches b.DAT, so case is ignored.
            Assert.Equal(new[] { "b.DAT" }, CommonFileTasks.GetValidCTFiles(folder, ".dat").Select(Path.GetFileName));
            // A missing folder yields an empty list rather than an exception.
            Assert.Empty(CommonFileTasks.GetValidCTFiles(Path.Combine(folder, "none")));
        }

        /// <summary>A file without the SML header, or no file, is refused before any connection is made.</summary>
        [Fact]
        public void SmlDeploy_RefusesAFileThatIsNotSml()
        {
            var settings = new Mock<ISettings>();
            settings.Setup(s => s.ReadString(It.Is<string>(k => k.EndsWith("LastAddress")), It.IsAny<string>())).Returns("127.0.0.1");
            // Strict behavior makes any call on the connection manager throw, so a pass means no
            // connection was tried.
            var connections = new Mock<IConnectionManager>(MockBehavior.Strict);
            // The settings are registered under the contract name UserSettings, and any key ending
            // in LastAddress reads as 127.0.0.1.
            _container.ComposeExportedValue("UserSettings", settings.Object);
            _container.ComposeExportedValue(connections.Object);
            var file = Path.GetTempFileName();
            // The text "XML" lacks the SML header, so the file exists but is refused.
            File.WriteAllText(file, "XML");
            var deploy = new DeployConfigurationWindowViewModel { FilePath = file };

            deploy.DeployFileCommand.Execute(null);
            // This message names the file without its folder, while the missing-file message below
            // uses the full path.
            Assert.Equal(Path.GetFileName(file) + " is not a valid SML file", deploy.Notification.Text);
            deploy.FilePath = file + ".missing";
            deploy.DeployFileCommand.Execute(null);
            Assert.Equal("File " + file + ".missing does not exist", deploy.Notification.Text);
            // Neither refusal moves the status away from Unknown.
            Assert.Equal(DeployStatus.Unknown, deploy.Status);
        }
    }
}
