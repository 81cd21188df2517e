using System.ComponentModel.Composition.Hosting;
using FenveZa.ActivityShell.Application;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Identification;
using FenveZa.Services.Connections.ConnectionManager;
using FenveZa.Services.Connections.TwinCATADSSupport;
using FenveZa.Services.Devices.Connections;
using FenveZa.Services.Devices.Connections.Discovery;
using System.Threading.Tasks;
using Comms.Tests;
using Xunit;
using Protocol = FenveZa.CommsServer.Protocol;

namespace Connections.Tests
{
    /// <summary>
    /// The connection manager's exports as the shell composes them, against the drive stand-in.
    /// (Opening a link through IConnectionManager builds an eCMP connection, which installs a WPF
    /// dispatcher synchronization context: Mono does not implement it, so that path is not run.)
    /// </summary>
    [Collection("Drive")]
    public class ConnectionManagerTests
    {
        private readonly DriveFixture _drive;

        public ConnectionManagerTests(DriveFixture drive)
        {
            _drive = drive;
        }

        /// <summary>A container over the parts' assembly catalogs, as the shell builds its own.</summary>
        private static CompositionContainer Container()
        {
            return new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(ConnectionManager).Assembly),
                new AssemblyCatalog(typeof(AdsProtocolEngine).Assembly)));
        }

        private (T_RESPONSE_STATUS retVal, ECMPUserResponse response) Send(ECMPUserRequest request)
        {
            using (var container = Container())
            {
                return container.GetExportedValue<ISyncCommsTasks>().GetRequestResponse(Protocol.EthernetProtocol(), _drive.Address, request);
            }
        }

        [Fact]
        public void Exports_ComposeInAShellContainer()
        {
            using (var container = Container())
            {
                Assert.NotNull(container.GetExportedValue<IConnectionManager>());
                Assert.NotNull(container.GetExportedValue<ISyncCommsTasks>());
                Assert.NotNull(container.GetExportedValue<IDeviceDiscoveryService>());
                Assert.Single(container.GetExportedValues<IApplicationStartupTask>());
            }
        }

        [Fact]
        public void OneShotRequests_ReadAndWriteAParameter()
        {
            var read = Send(new ECMPReadRequest(DriveFixture.Menu, DriveFixture.Parameter));
            Assert.Equal(T_RESPONSE_STATUS.OK, read.retVal);
            Assert.Equal(DriveFixture.Value, ((ECMPReadResponse)read.response).ParameterValues[0].Value.INTData);

            Assert.Equal(T_RESPONSE_STATUS.OK, Send(new ECMPWriteRequest(DriveFixture.Menu, DriveFixture.WritableParameter, 77, 0)).retVal);
            Assert.True(_drive.Drive.TryGet(DriveFixture.Menu, DriveFixture.WritableParameter, out int written));
            Assert.Equal(77, written);
        }

        [Fact]
        public void OneShotReset_ReachesTheDrive()
        {
            int before = _drive.Drive.Resets;
            Assert.Equal(T_RESPONSE_STATUS.OK, Send(new ECMPResetRequest(ResetType.Full)).retVal);
            Assert.Equal(before + 1, _drive.Drive.Resets);
        }

        [Fact]
        public void AdsStartupTask_RegistersTheEngine_WhichReportsNoRouterAsTimedOut()
        {
            using (var container = Container())
            {
                Assert.Single(container.GetExportedValues<IApplicationStartupTask>()).ExecuteApplicationStartupTask();
            }
            ICustomProtocolEngine engine = CustomProtocolManager.GetProtocolEngine(AdsProtocolEngine.StaticProtocolIdentifier);
            var done = new TaskCompletionSource<T_RESPONSE_STATUS>();
            engine.Transmit(CommsAddress.CreateTwinCATADSAddress("127.0.0.1.1.1", 851), new byte[] { 0 }, 1, 1000, (status, data) => done.TrySetResult(status));
            Assert.True(done.Task.Wait(5000));
            Assert.Equal(T_RESPONSE_STATUS.RESPONSE_TIMED_OUT, done.Task.Result);
        }

        // A connection's identifier (041's NodeIdentifier, internal) on settings that name only the address: it probes
        // the protocol, then asks identity and database status.
        [Fact]
        public void Identify_NewSettings_FindsECMP_AndReadsSerialNameAndDatabase()
        {
            var settings = new ConnectionSettings(_drive.Address);
            var identifier = (ICommsNodeIdentification)System.Activator.CreateInstance(
                typeof(ConnectionManager).Assembly.GetType("FenveZa.Services.Connections.ConnectionManager.NodeIdentifier"), settings, null);

            Assert.Equal(IdentificationStatus.Success, identifier.Identify());
            Assert.Equal(TargetCommsProtocol.eCMP, settings.TargetCommsProtocol);
            Assert.Equal(1234567890UL, identifier.DeviceIdentification.SerialNumber);
            Assert.Equal("Drive stand-in", identifier.DeviceIdentification.Name);
            Assert.Equal(_drive.Drive.DatabaseVersion, identifier.DeviceIdentification.DatabaseVersion.CoreVersion);
        }

        // A connection monitor started with no comms-loss holdoff and given one afterwards: a reported comms loss is
        // then held back by the holdoff timer, not a null reference.
        [Fact]
        public void ConnectionMonitor_HoldoffSetAfterStart_ReportsCommsLoss()
        {
            using (var monitor = new ConnectionMonitor(new ConnectionSettings(_drive.Address), 0))
            {
                monitor.Start();
                monitor.CommsLostHoldoff = 1000;
                Assert.Null(Record.Exception(() => monitor.ReportCommsLoss()));
            }
        }

        // 041's eCMP file operations given a buffer with fewer valid bytes than its length: the drive's file gets just
        // those bytes.
        [Fact]
        public void FileWriteBytes_PartOfABuffer_WritesOnlyThoseBytes()
        {
            var files = (ICommsFileOperations)System.Activator.CreateInstance(typeof(ConnectionManager).Assembly.GetType(
                "FenveZa.Services.Connections.ConnectionManager.eCMP.ECMPFileOperations", true), new ConnectionSettings(_drive.Address));
            var done = new TaskCompletionSource<bool>();
            files.FileTransferComplete += (s, e) => done.TrySetResult(e.Ok);

            Assert.True(files.WriteFileBytes(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, 3, "/par/part", null));

            Assert.True(done.Task.Wait(10000));
            Assert.True(done.Task.Result);
            Assert.True(_drive.Drive.TryGetFile("/par/part", out byte[] written));
            Assert.Equal(new byte[] { 1, 2, 3 }, written);
        }

        // 041's eCMP file operations asked about a file the drive opens for reading: it is not write-only.
        [Fact]
        public void IsFileWriteOnly_AReadableFile_IsNot()
        {
            var files = (ICommsFileOperations)System.Activator.CreateInstance(typeof(ConnectionManager).Assembly.GetType(
                "FenveZa.Services.Connections.ConnectionManager.eCMP.ECMPFileOperations", true), new ConnectionSettings(_drive.Address));
            _drive.Drive.SetFile("/par/readable", new byte[] { 1, 2, 3 });

            Assert.False(files.IsFileWriteOnly("/par/readable"));
        }

        [Fact]
        public void NullRequest_IsRefusedWithoutComms()
        {
            Assert.Equal(T_RESPONSE_STATUS.ERR_REQUEST_STRUCTURE, Send(null).retVal);
        }
    }
}
