using System;
using System.ComponentModel.Composition;
using System.IO;
using Comms.Tests;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Parameters.ParameterManager.Merging;
using FenveZa.Services.Transfer.TransferManager;
using FenveZa.Services.TransferManager.UI.Commands;
using FenveZa.Transfers;
using Moq;
using Xunit;

namespace Commands.Tests
{
    [Collection("Drive")]
    public class DriveToFileTests
    {
        private readonly DriveFixture _drive;

        public DriveToFileTests(DriveFixture drive)
        {
            _drive = drive;
        }

        // The drive-to-file command saves a connected drive into the file the user names: the values the transfer job reads
        // from the drive (the stand-in's), with the project drive's user changes merged over them by the merge manager,
        // and offers the file to the drive's parameter file store; nothing is written to the drive.
        [Fact]
        public void DriveToFile_SavesTheDrivesValues_WithTheProjectChangesOverThem()
        {
            var container = Shell.Compose(typeof(TransferPhysicalDriveToFileCommand), typeof(MergeManager), typeof(TransferJobFactory), typeof(TransferManager));
            var transfers = new StandInTransfers(container, _drive.Address);
            var saver = new Mock<ITransferFileSaver>();
            var files = new Mock<IParameterFileService>();
            container.ComposeExportedValue(saver.Object);
            container.ComposeExportedValue(Mock.Of<IFilestorePathHelper>());
            container.ComposeExportedValue(files.Object);
            container.ComposeExportedValue(Mock.Of<IDeviceManager>());
            var command = Shell.Command<TransferPhysicalDriveToFileCommand>(container);
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string path = Path.Combine(folder, "Pump1.parfile");

            var drive = transfers.Drive();
            drive.Setup(d => d.DisplayName).Returns("Pump1");
            // This parameter has default 0 and value 77: the project drive's user change that the
            // merge should lay over the value read from the drive.
            var changed = new FenveZa.Parameters.Parameter(DriveFixture.Menu, DriveFixture.WritableParameter, new PValue(0)) { Value = new PValue(77) };
            // This parameter is at its default of 5, so the saved file should hold the drive's
            // value (DriveFixture.Value) for it rather than 5.
            drive.Setup(d => d.Parameters).Returns(new IParameter[] { new FenveZa.Parameters.Parameter(DriveFixture.Menu, DriveFixture.Parameter, new PValue(5)), changed });
            saver.Setup(s => s.SanitizeFileName("Pump1")).Returns("Pump1");
            // Calls with other arguments get Moq's default null, so this match has to agree with
            // what the command passes.
            saver.Setup(s => s.GetUserSelectedSavePath(TransferType.FileToPhysicalDevice, It.IsAny<string>(), string.Empty, null)).Returns(path);
            // The lambda hands out a fresh ParameterFile on each call.
            files.Setup(f => f.CreateEmptyParameterFile()).Returns(() => new ParameterFile());
            // The drive holds 3 here; the check that it still holds 3 afterwards shows the command
            // wrote nothing back, even though the file carries 77.
            _drive.Drive.Set(DriveFixture.Menu, DriveFixture.WritableParameter, 3);

            Shell.Execute(command, drive.Object);

            Assert.Equal(TransferResult.Success, transfers.Job.Result);
            var saved = ParameterFile.LoadFile(path);
            Assert.Equal(DriveFixture.Value, saved.Parameter(DriveFixture.Menu, DriveFixture.Parameter).Value.AsInt);
            Assert.Equal(77, saved.Parameter(DriveFixture.Menu, DriveFixture.WritableParameter).Value.AsInt);
            // The saved file must have been offered to the parameter file store for this drive at
            // this path.
            saver.Verify(s => s.TryAddFileToFilestore(FileStoreIdentifiers.ParameterFileStore, drive.Object, path));
            Assert.True(_drive.Drive.TryGet(DriveFixture.Menu, DriveFixture.WritableParameter, out int value) && value == 3);
            // The cleanup is reached only when every assertion passes, because a failing assertion
            // throws first.
            Directory.Delete(folder, true);
        }

        // A read job the job factory builds on a file path writes the drive's values into that file.
        [Fact]
        public void ReadParameterFileJob_OnAPath_SavesTheDrivesValuesThere()
        {
            var container = Shell.Compose(typeof(TransferJobFactory), typeof(TransferManager));
            var transfers = new StandInTransfers(container, _drive.Address);
            // A GUID in the name keeps runs from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".parfile");
            var drive = transfers.Drive();
            drive.Setup(d => d.Parameters).Returns(new IParameter[] { new FenveZa.Parameters.Parameter(DriveFixture.Menu, DriveFixture.Parameter, new PValue(5)) });

            // No command or save dialog is involved here: the job is built for the path and run
            // directly.
            transfers.Run(container.GetExportedValue<ITransferJobFactory>().CreateReadParameterFileJob(drive.Object, path, ParameterTransferOptions.Default));

            Assert.Equal(TransferResult.Success, transfers.Job.Result);
            Assert.Equal(DriveFixture.Value, ParameterFile.LoadFile(path).Parameter(DriveFixture.Menu, DriveFixture.Parameter).Value.AsInt);
            File.Delete(path);
        }
    }
}
