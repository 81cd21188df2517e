/*
 * Lists the files in the drive's scope folder on a background task and reports the result through
 * events. GetListOfScopeFiles clears any earlier cancel request and starts ListFiles. ListFiles
 * raises ProgressChanged at 0 and asks the drive for a directory listing, over a protocol built
 * from its connection settings. It then raises either OperationCanceled, or ProgressChanged at 100
 * followed by OperationFinished. Initialise must supply the device first, and all three events are
 * raised on a thread-pool thread, not the caller's.
 */
namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Tools
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading.Tasks;
    using FenveZa.CommsServer;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;

    /// <summary>
    ///     Lists the files the drive holds on its NV media card, in the background.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NVMediaCardHandler
    {
        /// <summary>
        /// The card folder the drive saves its scope files in.
        /// </summary>
        public const string ScopeFolder = "/fs/MCDF/scope";

        private IDevice _device;
        /// <summary>
        /// Volatile because Cancel writes it on the caller's thread while ListFiles reads it on the
        /// thread-pool thread.
        /// </summary>
        private volatile bool _cancelRequested;

        public event EventHandler<NVMediaCardHandlerEventArgs> OperationFinished;

        public event EventHandler<NVMediaCardHandlerProgressEventArgs> ProgressChanged;

        public event EventHandler OperationCanceled;

        /// <summary>
        /// Gets or sets whether a running operation may be cancelled.
        /// </summary>
        public bool CanCancel { get; set; }

        public void Initialise(IDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Does nothing unless CanCancel is true at the moment of the call, so a request made while
        /// cancelling is disallowed is lost.
        /// </summary>
        public void Cancel()
        {
            if (CanCancel)
            {
                _cancelRequested = true;
            }
        }

        /// <summary>
        /// Starts listing the scope files on the card; OperationFinished gives the file names, or
        /// OperationCanceled follows a cancel.
        /// </summary>
        public void GetListOfScopeFiles()
        {
            // Cleared before the task starts, so a cancel left over from an earlier run does not
            // drop this one.
            _cancelRequested = false;
            Task.Run(() => ListFiles(ScopeFolder));
        }

        private void ListFiles(string folder)
        {
            ProgressChanged?.Invoke(this, new NVMediaCardHandlerProgressEventArgs(0));
            var files = new ObservableCollection<string>();
            // A device that is not an IDeviceBase, or has no connection settings, skips the
            // request and the operation finishes with an empty list.
            var settings = (_device as IDeviceBase)?.ConnectionSettings;
            var protocol = settings == null ? null : CreateProtocol(settings);
            if (protocol != null
                && SynchronousCommunications.FileList(protocol, settings.Address, new FileListRequest(folder), out FileListResponse response) == T_RESPONSE_STATUS.COMMS_OK
                && response != null)
            {
                // Only file entries are kept, so sub-folders in the scope folder never appear in
                // the result.
                foreach (var entry in response.DirectoryEntries.Where(e => e.Type == DirectoryEntryType.File))
                {
                    files.Add(entry.Filename);
                }
            }

            // Checked only after the listing call has returned; a cancel then drops the names
            // gathered and skips both the 100 progress report and OperationFinished.
            if (_cancelRequested)
            {
                OperationCanceled?.Invoke(this, EventArgs.Empty);
                return;
            }

            ProgressChanged?.Invoke(this, new NVMediaCardHandlerProgressEventArgs(100));
            OperationFinished?.Invoke(this, new NVMediaCardHandlerEventArgs(files));
        }

        /// <summary>
        /// RTU needs the port and baud rate from the settings, while TCP and Bluetooth LE need
        /// none; any other protocol gives null, which ListFiles treats like a failed request.
        /// </summary>
        private static Protocol CreateProtocol(Connection.ConnectionSettings settings)
        {
            switch (settings.Protocol)
            {
                case Connection.Protocol.RTU:
                    return Protocol.RTUProtocol(settings.ComPort, (BaudRate.T_BAUD_RATE)settings.BaudRateEnumValue);
                case Connection.Protocol.TCP:
                    return Protocol.EthernetProtocol();
                case Connection.Protocol.BluetoothLE:
                    return Protocol.BluetoothLEProtocol();
                default:
                    return null;
            }
        }
    }
}
