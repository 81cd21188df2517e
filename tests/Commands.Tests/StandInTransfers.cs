using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Comms.Tests;
using FenveZa.Common.Devices;
using FenveZa.Core.Data;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Devices.Connections;
using FenveZa.Services.TransferManager.UI.Functions;
using FenveZa.Slots;
using FenveZa.Transfers;
using Moq;
using Xunit;

namespace Commands.Tests
{
    /// <summary>
    /// The transfers as the program runs them, on Mono, against the drive stand-in. The simple transfer dialog (059's
    /// SimpleTransferDialog) is a WPF window: it stands in here with the dialog's own rules for the job it builds
    /// (CreateParameterJob and CreateUserProgramJob: Upload writes to the device, Download reads it; after a read the
    /// parameter file is saved; CreateWebpagesJob: always a write to the web pages image, whatever the direction), and runs
    /// the job through the program's job factory and transfer manager (058). The jobs open their link through the
    /// connection manager, whose eCMP connection installs WPF's dispatcher: the link stands in (StandInLink), carrying the jobs'
    /// parameter reads and a drive's writes to the drive stand-in through the connection manager's one-shot exchanges (041's ISyncCommsTasks) and their files (a parameter file written to the drive, a program read from it)
    /// through 041's own eCMP file operations. (The parameter writer's one-by-one fallback waits on WPF's dispatcher, which
    /// Mono's never runs: a write whose file the drive refuses does not end here.)
    /// </summary>
    internal sealed class StandInTransfers : ISimpleTransferDialog
    {
        private readonly CompositionContainer _container;

        internal StandInTransfers(CompositionContainer container, CommsAddress drive)
        {
            _container = container;
            Settings = new ConnectionSettings(drive);
            var connections = new Mock<IConnectionManager>();
            connections.Setup(c => c.GetConnection(It.IsAny<ConnectionSettings>(), It.IsAny<InitialConnectionState>(), It.IsAny<ConnectionOptions>()))
                .Returns((ConnectionSettings settings, InitialConnectionState state, ConnectionOptions options) => Link(settings));
            connections.Setup(c => c.GetConnection(It.IsAny<ConnectionSettings>(), It.IsAny<InitialConnectionState>()))
                .Returns((ConnectionSettings settings, InitialConnectionState state) => Link(settings));
            connections.Setup(c => c.DefaultTimeouts).Returns(new CommunicationsTimeouts());
            container.ComposeExportedValue(connections.Object);
            container.ComposeExportedValue<ISimpleTransferDialog>(this);
        }

        internal ConnectionSettings Settings { get; }

        public bool UserCancelled => false;

        public event EventHandler<TransferCompleteArgs> TransferComplete;

        /// <summary>A project drive, online on the drive stand-in's link (an M200 with no slots).</summary>
        internal Mock<IDrive> Drive()
        {
            var drive = new Mock<CTItem>().As<IDrive>();
            drive.As<IConnectionSettingsProvider>().Setup(d => d.Settings).Returns(Settings);
            drive.Setup(d => d.OnlineState).Returns(OnlineState.Online);
            drive.Setup(d => d.Classifier).Returns(Shell.Product(Products.UnidriveM200));
            drive.Setup(d => d.Type).Returns(DeviceType.Drive);
            drive.Setup(d => d.Slots).Returns(new ISlot[0]);
            return drive;
        }

        /// <summary>A link to the drive stand-in with the settings the connection manager is handed (the stand-in's own when none).</summary>
        internal IConnection Link(ConnectionSettings settings = null) => StandInLink.Create(settings ?? Settings);

        public TransferDialogResult TransferParameterFile(TransferDirection direction, IParameterFile file, IDevice device, CloseDialogOptions closeOption)
        {
            var factory = _container.GetExportedValue<ITransferJobFactory>();
            file.CommsAddress = ((IConnectionSettingsProvider)device).Settings.Address;
            ITransferJob job = null;
            switch (direction)
            {
                case TransferDirection.Upload:
                    job = factory.CreateWriteParameterFileJob(device, file, ParameterTransferOptions.Default);
                    break;
                case TransferDirection.Download:
                    job = factory.CreateReadParameterFileJob(device, file, ParameterTransferOptions.Default);
                    break;
            }

            Run(job);
            if (direction == TransferDirection.Download && job.Result == TransferResult.Success)
            {
                file.Save();
            }

            return new TransferDialogResult(job);
        }

        public TransferDialogResult TransferFile(TransferType type, TransferDirection direction, string path, IDevice device, CloseDialogOptions closeOption)
        {
            var factory = _container.GetExportedValue<ITransferJobFactory>();
            string program = Products.IsOneOf(device.Classifier, 0) && device.IsARMProcessor() ? FenveZa.Common.Files.DeviceFilePaths.UserProgramFileV2 : FenveZa.Common.Files.DeviceFilePaths.UserProgramFile;
            ITransferJob job = null;
            if (type == TransferType.GarsmBin)
            {
                job = factory.CreateWriteFileJob(device, path, "/rofs/.image.fsi", new FileTransferOptions());
            }
            else switch (direction)
            {
                case TransferDirection.Upload:
                    job = factory.CreateWriteFileJob(device, path, program, FileTransferOptions.Default);
                    break;
                case TransferDirection.Download:
                    job = factory.CreateReadFileJob(device, program, path, FileTransferOptions.Default);
                    break;
            }

            Run(job);
            return new TransferDialogResult(job);
        }

        public TransferDialogResult TransferFile(string source, string destination, TransferDirection direction, IDevice device, CloseDialogOptions closeOption) => throw new NotSupportedException();

        public TransferDialogResult Start(ITransferJob job, IDevice device, string dialogTitle, CloseDialogOptions closeOptions) => throw new NotSupportedException();

        public TransferDialogResult WriteData(byte[] data, string targetPath, IDevice device, CloseDialogOptions closeOption) => throw new NotSupportedException();

        /// <summary>The last job run, whose result the dialog shows.</summary>
        internal ITransferJob Job { get; private set; }

        /// <summary>
        /// Queues the job with the transfer manager, as the dialog does, and waits for it to end; queued from a thread of
        /// its own, so that a job that blocks fails the test instead of holding the test host.
        /// </summary>
        internal void Run(ITransferJob job)
        {
            Assert.NotNull(job);
            Job = job;
            var done = new ManualResetEventSlim();
            job.TransferCompleted += (s, e) => done.Set();
            var queued = Task.Run(() => _container.GetExportedValue<ITransferManager>().AddJob(job));
            queued.ContinueWith(t => done.Set(), TaskContinuationOptions.OnlyOnFaulted);
            Assert.True(done.Wait(TimeSpan.FromMinutes(1)), "The transfer did not end.");
            if (queued.IsFaulted)
            {
                throw queued.Exception.InnerException;
            }

            TransferComplete?.Invoke(this, new TransferCompleteArgs(job));
        }
    }
}
