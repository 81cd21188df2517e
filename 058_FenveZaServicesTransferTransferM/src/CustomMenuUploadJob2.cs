using FenveZa.ActivityShell.Contracts.Application.MEF;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Transfers;
using System;
using System.ComponentModel;
using FenveZa.Services.Transfer.TransferManager.Strings;
using FenveZa.Core;

namespace FenveZa.Services.Transfer.TransferManager
{
    public class CustomMenuUploadJob2 : ITransferJob, IConnectionProvider, IConnectionSettingsProvider, ISelfComposingPart, INotifyPropertyChanged
    {
        #region Constructor & private fields

        /// <summary>
        ///  Constructor
        /// </summary>
        public CustomMenuUploadJob2(IDevice device, bool includeOptions, IParameterFile destParFile,
            ConnectionSettings connectionSettings)
        {

            Title = SR.ReadingCustomMenuDefsTitle;
            Type = TransferType.CustomMenuDownload;
            Device = device;
            _device = device;
            Settings = connectionSettings;
            _targetConnectionSettings = connectionSettings;
        }

        private IConnectionManager _connectionManager;
        private IDevice _device;
        private ConnectionSettings _targetConnectionSettings;
        private IConnection _deviceConnection;
        private DateTime _timeStarted;
        #endregion

        #region ITransferJob Members

        public string Title { get; set; }

        public Uri ImageSource { get; set; }

        public string Category { get; set; }

        public TransferType Type { get; set; }

        public TransferDirection Direction
        {
            // This job always receives data from the device, and the direction cannot be set.
            get { return TransferDirection.Receive; }
        }

        public IDevice Device { get; private set; }

        public long Size { get; set; }

        public TimeSpan TimeTaken { get; private set; }

        #endregion

        #region ITransfer Members

        public int QueueId { get; set; }

        public ICompoundTransferJob Parent { get; set; }

        /// <summary>
        /// Preview the operation.
        /// </summary>
        /// <returns>
        /// Returns true if the operation is ok to proceed.
        /// </returns>
        public bool Preview()
        {
            // Preview always approves the job.
            return true;
        }

        /// <summary>
        /// Start the operation.
        /// </summary>
        /// <returns>True if started successfully.</returns>
        public bool Start()
        {
            return false;
        }

        /// <summary>
        /// Cancel the operation.
        /// </summary>
        /// <returns>True if cancelled successfully.</returns>
        public bool Cancel()
        {
            return false;
        }

        /// <summary>
        /// Reset the operation so it can be restarted.
        /// </summary>
        public void Reset()
        {
            // Reset acts only on a finished or cancelled job. In any other state, including a
            // running one, it does nothing, so a live transfer's result is never cleared.
            if ((State != TransferState.Complete) &&
                (State != TransferState.Cancelled))
            {
                return;
            }

            Result = TransferResult.None;
            StatusCode = ValueStatus.Idle;
            // The result list may be null, in which case there is nothing to clear.
            TransferResultList?.Clear();
            // The job is marked ready to start again only after its result and status are cleared.
            State = TransferState.AwaitingStart;
        }

        /// <summary>
        /// Determines (and controls) whether the job participates in queued jobs (those started with StartAll()).
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// True if this job should be started in the background.
        /// </summary>
        public bool StartInBackground { get; private set; }

        /// <summary>
        /// Indicates whether the user can send this operation to the background.
        /// </summary>
        public bool CanGoToBackground { get; private set; }

        /// <summary>
        /// Indiciates whether the user can cancel this operation.
        /// </summary>
        public bool CanCancel
        {
            // Cancelling is always offered, whatever the current state.
            get { return true; }
        }

        /// <summary>
        /// Current state.
        /// </summary>
        public TransferState State { get; private set; }

        /// <summary>
        /// Result of the operation. Values: None (in progress), Succeeded, Failed, Cancelled.
        /// </summary>
        public TransferResult Result { get; private set; }

        /// <summary>
        /// When the Result is Failed, this holds more specific information about what went wrong.
        /// </summary>
        public ValueStatus StatusCode { get; private set; }

        public TransferResultItemList TransferResultList { get; private set; }

        /// <summary>
        /// Event that gets fired when the operation changes state.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Event that gets fired when the operation is complete.
        /// </summary>
        public event EventHandler TransferCompleted;

        /// <summary>
        /// Event that gets fired when the operation has progressed.
        /// </summary>
        public event EventHandler<TransferProgressEventArgs> ProgressChanged;

        /// <summary>
        /// Event that is raised when a preview of this operation is complete.
        /// </summary>
        public event EventHandler<TransferPreviewEventArgs> PreviewCompleted;

        #endregion ITransfer Members

        #region IConnectionProvider Members

        public IConnection Connection { get; private set; }

        #endregion IConnectionProvider Members

        #region IConnectionSettingsProvider Members

        public ConnectionSettings Settings { get; private set; }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// ITransferJob's INotifyPropertyChanged implementation
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        #endregion INotifyPropertyChanged Members

        #region General private methods

        /// <summary>
        /// This will analyse the target device and associated connection settings
        /// The end result will be an active connection to be used in subsequent steps
        /// </summary>
        bool PrepareConnectionToDevice()
        {
            // Returns true only when a connection was obtained and did not fail. Returns false
            // when no settings can be found or when the connection failed.
            IConnection conn = null;

            // Settings are resolved once, in this order: settings already held, then those of a
            // value provider that is itself a connection, then those of a device that provides its
            // own settings.
            if ((_targetConnectionSettings == null) && (_device != null))
            {
                if (_device.ValueProvider is IConnection)
                {
                    IConnection connectionDevice = (IConnection) _device.ValueProvider;
                        _targetConnectionSettings = connectionDevice.Settings;
                }
                else if (_device is IConnectionSettingsProvider)
                {
                    _targetConnectionSettings = ((IConnectionSettingsProvider)_device).Settings;
                }
            }

            // With no settings from any source there is nothing to connect to, so no connection
            // manager is fetched.
            if (_targetConnectionSettings == null)
            {
                return false;
            }

            // need to prepare/create the connection here since menu is quite static
            if (_connectionManager == null)
            {
                // The manager is fetched from the container on first use and kept for later calls.
                _connectionManager = IoC.GetInstance<IConnectionManager>();
            }

            // The connection is requested already started. Parameter access retries follow the
            // connection settings.
            conn =
                _connectionManager.GetConnection(_targetConnectionSettings, InitialConnectionState.Started,
                    ConnectionOptions.UseConnectionSettingsParAccessRetries);

            // A failed connection is stopped before returning. The previously stored device
            // connection is left unchanged.
            if (conn.Status == ConnectionStatus.Failed)
            {
                conn.Stop();
                return false;
            }

            // Only a connection that did not fail is kept for the following steps.
            _deviceConnection = conn;

            return true;
        }

        #endregion

    }


}
