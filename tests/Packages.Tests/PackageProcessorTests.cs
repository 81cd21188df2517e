/*
 * Builds password-protected zip packages in the temp folder and runs PackageProcessor on them
 * against a mocked IConnection. Each package holds a package.info manifest, a CTActionScript.xml
 * with compatibility rules and compound actions, and one payload entry. The mock logs every
 * delete, write and reset in _calls, and raises FileTransferComplete before the call returns.
 * Queued FileStatus values make chosen writes fail. The tests cover run order, refused archives,
 * compatibility rules, separate folders per processor, retries and script errors. Dispose deletes
 * every zip and folder recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Packages;
using FenveZa.Packages.Enums;
using FenveZa.Packages.Exceptions;
using FenveZa.Parameters.Values;
using Ionic.Zip;
using Moq;
using Xunit;

namespace Packages.Tests
{
    // The drive is a Moq double of IConnection: its program implementation (part 041, eCMP
    // connection) is not built yet.
    public class PackageProcessorTests : IDisposable
    {
        /// <summary>
        /// The default password for every package. One test passes another password to check that
        /// it is refused.
        /// </summary>
        const string Password = "<package-password>";
        const string Info = "<PackageInfo><PackageScheme>1</PackageScheme><PackageVersion>1.2</PackageVersion><Title>Firmware</Title><Description>d</Description></PackageInfo>";
        /// <summary>
        /// Matches the default mock drive (family 3, product 2) and requires software version 1.0.0
        /// or later.
        /// </summary>
        const string DriveCompat = "<DeviceCompatibility Family='3' Product='2'/><SoftwareCompatibility MinimumVersion='1.0.0'/>";
        /// <summary>
        /// A zero delay: the smallest valid script, used where the actions don't matter.
        /// </summary>
        const string Delay = "<Action Name='Delay' Value='0'/>";
        /// <summary>
        /// This is the tail of a FileWriteTransfer action. Callers prepend the opening tag and its
        /// attributes; this part adds the source path inside the package, the destination on the
        /// drive and the closing tag.
        /// </summary>
        const string Write = "<Action.Value><FilePath Type='Source' Path='firmware.bin'/><FilePath Type='Destination' Path='/flash/firmware.bin'/></Action.Value></Action>";

        /// <summary>
        /// Both the zip path and the same path without ".zip" are recorded. Dispose removes
        /// whichever exists, as a file or as a folder.
        /// </summary>
        readonly List<string> _paths = new List<string>();
        readonly List<string> _calls = new List<string>();
        /// <summary>
        /// Results for the next WriteFile calls, one per call. When the queue is empty, writes
        /// succeed.
        /// </summary>
        readonly Queue<FileStatus> _writeResults = new Queue<FileStatus>();

        public void Dispose()
        {
            foreach (var path in _paths)
            {
                if (File.Exists(path)) File.Delete(path);
                if (Directory.Exists(path)) Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// extraEntry names the payload entry. A name like "../escape.bin" is used to test the
        /// folder check.
        /// </summary>
        string Package(string compatibility, string actions, string password = Password, string extraEntry = "firmware.bin")
        {
            var name = Path.Combine(Path.GetTempPath(), "pkg" + Guid.NewGuid().ToString("N"));
            _paths.Add(name);
            _paths.Add(name + ".zip");
            using (var zip = new ZipFile())
            {
                zip.Password = password;
                zip.AddEntry("package.info", Info);
                zip.AddEntry("CTActionScript.xml", $"<CTActionScript><Compatibility>{compatibility}</Compatibility><CompoundAction>{actions}</CompoundAction></CTActionScript>");
                zip.AddEntry(extraEntry, Encoding.ASCII.GetBytes("FW"));
                zip.Save(name + ".zip");
            }
            return name + ".zip";
        }

        /// <summary>
        /// The defaults describe a drive of family 3, product 2, with no option id, so DriveCompat
        /// passes.
        /// </summary>
        Mock<IConnection> Drive(DeviceType type = DeviceType.Drive, int family = 3, int product = 2, int optionId = 0)
        {
            var drive = new Mock<IConnection>();
            var files = new Mock<ICommsFileOperations>();
            drive.Setup(d => d.DeviceIdentification).Returns(new CommsNodeIdentification { DeviceType = type, ProductType = family, DriveDerivative = product, OptionId = optionId });
            // Menu 11, parameter 29 always reads with status Ok. It is the parameter polled by the
            // ECMPPollResponseOk action.
            drive.Setup(d => d.GetValue(11, 29)).Returns(new PValue(ValueStatus.Ok));
            drive.Setup(d => d.FileOperations).Returns(files.Object);
            // The reset type is logged as its integer, so Value='1' gives "Reset 1".
            drive.Setup(d => d.Operations.Reset(It.IsAny<ResetType>())).Returns((ResetType r) =>
            {
                _calls.Add("Reset " + (int)r);
                return true;
            });
            files.Setup(f => f.DeleteFile(It.IsAny<string>())).Returns((string file) =>
            {
                _calls.Add("Delete " + file);
                files.Raise(f => f.FileTransferComplete += null, files.Object, new TransferCompleteEventArgs(FileTransferStatus.Complete, FileStatus.Ok, TimeSpan.Zero));
                return true;
            });
            files.Setup(f => f.WriteFile(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<FileReadWriteOptions>())).Returns((string source, string destination, FileReadWriteOptions o) =>
            {
                // The log reads the source file's text ("FW") from disk, showing which payload
                // file the processor passed.
                _calls.Add($"Write {File.ReadAllText(source)} {destination}");
                var status = _writeResults.Count > 0 ? _writeResults.Dequeue() : FileStatus.Ok;
                // A non-Ok status is reported as FileTransferError carrying that status, and Ok as
                // Complete.
                files.Raise(f => f.FileTransferComplete += null, files.Object, new TransferCompleteEventArgs(status == FileStatus.Ok ? FileTransferStatus.Complete : FileTransferStatus.FileTransferError, status, TimeSpan.Zero));
                return true;
            });
            return drive;
        }

        /// <summary>
        /// ProcessPackage unzips and parses the package, and ExecuteProcess runs it. They must be
        /// called in this order.
        /// </summary>
        static async Task<PackageProcessor> Run(string zip, IConnection drive)
        {
            var processor = new PackageProcessor(zip, drive);
            await processor.ProcessPackage();
            await processor.ExecuteProcess();
            return processor;
        }

        [Fact]
        public async Task PackageIsUnzippedParsedAndRunOnTheDriveInOrder()
        {
            var zip = Package(DriveCompat,
                "<Action Name='Delay' Value='0'><PreActions><Action Name='DeleteFile'><Action.Value><FilePath Path='/flash/old.bin'/></Action.Value></Action></PreActions></Action>" +
                "<Action Name='FileWriteTransfer' ContinueOnError='false'>" + Write +
                "<Action Name='Reset' Value='1'/>" +
                "<Action Name='ECMPPollResponseOk' MaxPollDuration='1000'><Action.Value><Parameter Menu='11' Parameter='29'/></Action.Value></Action>");

            var processor = await Run(zip, Drive().Object);

            Assert.Equal("Firmware", processor.Manifest.Title);
            // Five actions are counted: the Delay, its DeleteFile pre-action, the write, the reset
            // and the poll. Delay and poll log nothing, so _calls holds three lines, and the
            // pre-action's delete comes first.
            Assert.Equal(5, processor.TotalActions);
            Assert.Equal(Status.Complete, processor.OverallStatus);
            Assert.Equal("Complete: Package execution successful.", processor.CurrentStatus);
            Assert.Equal(new[] { "Delete /flash/old.bin", "Write FW /flash/firmware.bin", "Reset 1" }, _calls);
        }

        [Fact]
        public async Task WrongPasswordAndEntriesOutsideTheFolderAreRefused()
        {
            var wrongPassword = new PackageProcessor(Package(DriveCompat, Delay, "other"), Drive().Object);
            // ZipCrypto checks a password against one byte, so about one wrong password in 256 passes that check and
            // the entry then fails to inflate or fails its checksum instead.
            var refused = await Assert.ThrowsAnyAsync<Exception>(() => wrongPassword.ProcessPackage());
            Assert.True(refused is Ionic.Zip.ZipException || refused is Ionic.Zlib.ZlibException, refused.ToString());
            Assert.Equal(Status.Failed, wrongPassword.OverallStatus);

            // An entry named "../escape.bin" would be extracted outside the package folder.
            // Processing throws InvalidDataException and leaves the status Failed.
            var escaping = new PackageProcessor(Package(DriveCompat, Delay, extraEntry: "../escape.bin"), Drive().Object);
            await Assert.ThrowsAsync<InvalidDataException>(() => escaping.ProcessPackage());
            Assert.Equal(Status.Failed, escaping.OverallStatus);
        }

        [Theory]
        [InlineData(DriveCompat, DeviceType.Drive, 3, 2, 0, true)]
        [InlineData(DriveCompat, DeviceType.Drive, 3, 5, 0, false)]
        [InlineData("<DeviceCompatibility Product='2'/>", DeviceType.Drive, 3, 2, 0, false)]
        [InlineData("<DeviceCompatibility Product='7'/>", DeviceType.ControlModule, 0, 0, 7, true)]
        [InlineData("<DeviceCompatibility Family='3' Product='2'/>", DeviceType.Option, 3, 2, 2, false)]
        [InlineData("<SoftwareCompatibility MinimumVersion='2.20.1.0'/>", DeviceType.Drive, 3, 2, 0, true)]
        [InlineData("<SoftwareCompatibility MinimumVersion='2.20.2.0'/>", DeviceType.Drive, 3, 2, 0, false)]
        public async Task OnlyACompatibleDeviceRunsTheScript(string compatibility, DeviceType type, int family, int product, int optionId, bool runs)
        {
            var processor = await Run(Package(compatibility, "<Action Name='DeleteFile'><Action.Value><FilePath Path='/x'/></Action.Value></Action>"), Drive(type, family, product, optionId).Object);

            Assert.Equal(runs ? "Complete: Package execution successful." : "Failed: Device is incompatible with this CTPackage.", processor.CurrentStatus);
            // An incompatible device runs no action and logs nothing. A compatible one logs the
            // single delete.
            Assert.Equal(runs ? 1 : 0, _calls.Count);
        }

        // A second processor made before the first one runs keeps its own folder: the first one writes its own file.
        [Fact]
        public async Task EachProcessorRunsFromItsOwnFolder()
        {
            var first = new PackageProcessor(Package(DriveCompat, "<Action Name='FileWriteTransfer' ContinueOnError='false'>" + Write), Drive().Object);
            // The second package carries other.bin and a Delay. It is processed between the first
            // one's processing and execution, the order that would expose a shared folder.
            var second = new PackageProcessor(Package(DriveCompat, Delay, extraEntry: "other.bin"), Drive().Object);

            await first.ProcessPackage();
            await second.ProcessPackage();
            await first.ExecuteProcess();

            Assert.Equal("Complete: Package execution successful.", first.CurrentStatus);
            Assert.Equal(new[] { "Write FW /flash/firmware.bin" }, _calls);
        }

        [Theory]
        [InlineData(FileStatus.LimitExceeded, 2, "Complete: Package execution successful.")]
        [InlineData(FileStatus.Timeout, 1, "Failed: Package execution failed during FileWriteTransfer operation.")]
        public async Task FailedWriteIsRetriedOnlyWhenTheFileExceededTheLimit(FileStatus firstResult, int writes, string status)
        {
            // Only the first write takes the queued status. The retry finds the queue empty and
            // succeeds.
            _writeResults.Enqueue(firstResult);

            // Both rows allow one retry. LimitExceeded is retried, giving two writes and Complete.
            // Timeout gives one write and Failed.
            var processor = await Run(Package(DriveCompat, "<Action Name='FileWriteTransfer' NumberOfRetries='1' ContinueOnError='false'>" + Write), Drive().Object);

            Assert.Equal(writes, _calls.Count);
            Assert.Equal(status, processor.CurrentStatus);
        }

        /// <summary>
        /// Rows: an unknown action name, a FileWriteTransfer without a destination path, and a
        /// non-numeric delay. Each fails ProcessPackage with its own exception type.
        /// </summary>
        [Theory]
        [InlineData("<Action Name='Format'/>", typeof(InvalidActionException))]
        [InlineData("<Action Name='FileWriteTransfer'><Action.Value><FilePath Type='Source' Path='a'/></Action.Value></Action>", typeof(InvalidAttributeException))]
        [InlineData("<Action Name='Delay' Value='soon'/>", typeof(ValueParsingException))]
        public async Task InvalidScriptFailsProcessing(string actions, Type error)
        {
            var processor = new PackageProcessor(Package(DriveCompat, actions), Drive().Object);

            Assert.IsType(error, await Record.ExceptionAsync(() => processor.ProcessPackage()));
            Assert.Equal(Status.Failed, processor.OverallStatus);
        }
    }
}
