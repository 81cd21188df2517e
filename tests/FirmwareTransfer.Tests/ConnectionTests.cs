using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Threading;
using Comms.Tests;
using FenveZa.ActivityShell.Commands;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Services.Connections.ConnectionManager;
using FenveZa.Virgo.Drive.FirmwareTransfer;
using FenveZa.Virgo.Drive.FirmwareTransfer.ZipArchiver;
using Moq;
using Xunit;

namespace FirmwareTransfer.Tests
{
    /// <summary>
    /// 074's Connection and rating table updater as the firmware window joins them, over 041's one-shot comms, against
    /// the drive stand-in (which keeps parameters and the files written to it).
    /// </summary>
    [Collection("Drive")]
    public class ConnectionTests
    {
        private readonly DriveFixture _drive;
        private readonly Connection _connection;

        public ConnectionTests(DriveFixture drive)
        {
            _drive = drive;
            var container = new CompositionContainer(new AssemblyCatalog(typeof(ConnectionManager).Assembly));
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            _connection = new Connection(Drive(drive.Address, 1));
        }

        /// <summary>A drive of the given family (Olympian is 1) with connection settings for the address.</summary>
        internal static IDevice Drive(CommsAddress address, int family)
        {
            var device = new Mock<IDevice>();
            device.Setup(d => d.Type).Returns(DeviceType.Drive);
            device.Setup(d => d.Classifier).Returns(Mock.Of<IClassifier>(c => c.DeviceType == DeviceType.Drive && c.Family.Value == family && c.Product.Value == 1));
            device.As<IConnectionSettingsProvider>().Setup(d => d.Settings).Returns(address == null ? null : new ConnectionSettings(address));
            return device.Object;
        }

        [Fact]
        public void Connection_ReadsTheDriveId_AndWritesAParameter()
        {
            _drive.Drive.Set(11, 64, 4321);
            Assert.True(_connection.DoConnect(_connection.Device));
            Assert.Equal(4321, _connection.GetDriveId(false));

            Assert.True(_connection.SynchronousWriteParameter(0, DriveFixture.Menu, DriveFixture.WritableParameter, new ParameterValue(55)));
            Assert.True(_drive.Drive.TryGet(DriveFixture.Menu, DriveFixture.WritableParameter, out int written));
            Assert.Equal(55, written);
            _connection.Disconnect();
        }

        /// <summary>The rating table's transfer: the file goes to the drive in blocks (the stand-in takes 256-byte
        /// messages, so 1000 bytes go in five) and the drive keeps it whole once closed with its length.</summary>
        [Fact]
        public void TransferFile_SendsTheFileInBlocks_AndTheDriveKeepsIt()
        {
            var file = Path.GetTempFileName();
            var bytes = new byte[1000];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(file, bytes);
            Assert.True(_connection.DoConnect(_connection.Device));

            Assert.True(_connection.TransferFile("/power/101", file));
            byte[] kept = null;
            for (int i = 0; i < 200 && !_drive.Drive.TryGetFile("/power/101", out kept); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(bytes, kept);
            _connection.Disconnect();
        }

        [Fact]
        public void RatingTableUpdater_StopsBeforeSendingWithoutPowerModulesOrArchive()
        {
            Assert.True(_connection.DoConnect(_connection.Device));
            var updater = new RatingTableUpdater(_connection.Device, Path.GetTempFileName(), _connection);
            string reported = null;
            updater.NoPowerModulesFound += (s, e) => reported = "none";
            updater.InvalidZipArchiveFile += (s, e) => reported = "invalid";

            _drive.Drive.Set(11, 71, 0);
            Assert.False(updater.OpenArchive());
            Assert.Equal("none", reported);
            _drive.Drive.Set(11, 71, 2);
            Assert.False(updater.OpenArchive());
            Assert.Equal("invalid", reported);
            _connection.Disconnect();
        }

        /// <summary>Homepages and views look the command up by name; only Olympian drives with connection settings get it.</summary>
        [Fact]
        public void FirmwareTransferCommand_OfferedForOlympianDrivesWithSettings()
        {
            var command = new FirmwareTransferCommand();
            Assert.NotEmpty(command.GetType().GetCustomAttributes(typeof(ExportCommandAttribute), false));
            Func<IDevice, bool> canExecute = d => command.CanExecute(command.CreateExecutionContext(this, d));

            Assert.True(canExecute(_connection.Device));
            Assert.False(canExecute(Drive(_drive.Address, 3)));
            Assert.False(canExecute(Drive(null, 1)));
            Assert.True(command.IsAvailable(command.CreateIsAvailableContext(null, this, Drive(null, 1))));
        }
    }
}
