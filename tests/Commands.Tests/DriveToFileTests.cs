using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Comms.Tests;
using FenveZa.Common.Devices;
using FenveZa.CommsServer;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Connections.ConnectionManager;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Connections;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.Parameters.ParameterManager.Merging;
using FenveZa.Services.TransferManager.UI.Commands;
using FenveZa.Slots;
using FenveZa.Transfers;
using Moq;
using Xunit;
using Protocol = FenveZa.CommsServer.Protocol;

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

        // The drive-to-file command saves a connected drive into the file the user names: the values the transfer reads
        // from the drive (the stand-in's), with the project drive's user changes merged over them by the merge manager,
        // and offers the file to the drive's parameter file store.
        [Fact]
        public void DriveToFile_SavesTheDrivesValues_WithTheProjectChangesOverThem()
        {
            var container = Shell.Compose(typeof(TransferPhysicalDriveToFileCommand), typeof(MergeManager));
            var saver = new Mock<ITransferFileSaver>();
            var files = new Mock<IParameterFileService>();
            var dialog = new Mock<ISimpleTransferDialog>();
            container.ComposeExportedValue(saver.Object);
            container.ComposeExportedValue(Mock.Of<IFilestorePathHelper>());
            container.ComposeExportedValue(files.Object);
            container.ComposeExportedValue(dialog.Object);
            container.ComposeExportedValue(Mock.Of<IDeviceManager>());
            var command = Shell.Command<TransferPhysicalDriveToFileCommand>(container);
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string path = Path.Combine(folder, "Pump1.parfile");

            var drive = new Mock<CTItem>().As<IDrive>();
            drive.Setup(d => d.OnlineState).Returns(OnlineState.Connected);
            drive.Setup(d => d.Classifier).Returns(Shell.Product(Products.UnidriveM200));
            drive.Setup(d => d.DisplayName).Returns("Pump1");
            drive.Setup(d => d.Slots).Returns(new ISlot[0]);
            var changed = new FenveZa.Parameters.Parameter(DriveFixture.Menu, DriveFixture.WritableParameter, new PValue(0)) { Value = new PValue(77) };
            drive.Setup(d => d.Parameters).Returns(new IParameter[] { new FenveZa.Parameters.Parameter(DriveFixture.Menu, DriveFixture.Parameter, new PValue(5)), changed });
            saver.Setup(s => s.SanitizeFileName("Pump1")).Returns("Pump1");
            saver.Setup(s => s.GetUserSelectedSavePath(TransferType.FileToPhysicalDevice, It.IsAny<string>(), string.Empty, null)).Returns(path);
            files.Setup(f => f.CreateEmptyParameterFile()).Returns(() => new ParameterFile());
            // The transfer dialog is a WPF window: it stands in here by reading the drive stand-in's two parameters over
            // the connection manager's one-shot comms into the file, as the upload job reads a drive.
            dialog.Setup(d => d.TransferParameterFile(TransferDirection.PhysicalDeviceToFile, It.IsAny<IParameterFile>(), drive.Object, CloseDialogOptions.Close))
                .Callback<TransferDirection, IParameterFile, IDevice, CloseDialogOptions>((direction, file, device, close) =>
                {
                    foreach (int parameter in new[] { DriveFixture.Parameter, DriveFixture.WritableParameter })
                    {
                        ((IModifiableParameterSet)file).AddParameter(new FenveZa.Parameters.Parameter(DriveFixture.Menu, parameter, new PValue(Read(parameter))));
                    }
                });
            _drive.Drive.Set(DriveFixture.Menu, DriveFixture.WritableParameter, 3);

            Shell.Execute(command, drive.Object);

            var saved = ParameterFile.LoadFile(path);
            Assert.Equal(DriveFixture.Value, saved.Parameter(DriveFixture.Menu, DriveFixture.Parameter).Value.AsInt);
            Assert.Equal(77, saved.Parameter(DriveFixture.Menu, DriveFixture.WritableParameter).Value.AsInt);
            saver.Verify(s => s.TryAddFileToFilestore(FileStoreIdentifiers.ParameterFileStore, drive.Object, path));
            Directory.Delete(folder, true);
        }

        private int Read(int parameter)
        {
            using (var comms = new CompositionContainer(new AssemblyCatalog(typeof(ConnectionManager).Assembly)))
            {
                var reply = comms.GetExportedValue<ISyncCommsTasks>().GetRequestResponse(Protocol.EthernetProtocol(), _drive.Address, new ECMPReadRequest(DriveFixture.Menu, parameter));
                Assert.Equal(T_RESPONSE_STATUS.OK, reply.retVal);
                return ((ECMPReadResponse)reply.response).ParameterValues[0].Value.INTData;
            }
        }
    }
}
