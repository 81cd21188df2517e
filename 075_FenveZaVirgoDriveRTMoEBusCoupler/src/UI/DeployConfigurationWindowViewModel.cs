/*
 * Drives the dialog that sends an SML configuration file to the device at Address.
 * ExecuteFileDeploy checks the file's header, sets Status to InProgress and starts a
 * ConnectionService. ProcessConnection is called back on the UI thread; it checks the device
 * identity, starts WriteFile and keeps the connection in _connection.
 * FileOperations_FileTransferComplete then disconnects and records success or failure. Status
 * gates both commands, Notification holds the message shown to the user, and Address and FilePath
 * are restored from LocalSettings and written back to it.
 */
namespace FenveZa.Virgo.Drive.RTMoEBusCoupler.UI
{
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Net;
    using System.Windows.Input;
    using Common.Utils.MVVM.Commands;
    using Common.Utils.MVVM.ViewModels;
    using Connection;
    using Core;
    using Identification;
    using Microsoft.Win32;
    using Services;
    using Settings;

    public class DeployConfigurationWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The connected device's identification version must contain this text before the write is
        /// attempted.
        /// </summary>
        private const string BusCouplerDDF = "DDF=1060 2004";
        private const string SmlFileFilter = "SML files (*.sml)|*.sml";
        /// <summary>
        /// Fixed path on the device where the file is written.
        /// </summary>
        private const string SmlDestinationPath = "/ecmp/cyclic/config.sml";
        /// <summary>
        /// Compared with the transfer's FileStatus, cast to int, to choose the timeout message over
        /// the generic one.
        /// </summary>
        private const int CommsTimeoutFileStatus = -21;

        [Import(typeof(IConnectionManager))]
        private IConnectionManager _connectionManager;
        private string _path;
        private IPAddress _address;
        private DeployStatus _status;
        private Notification _notification;
        /// <summary>
        /// Set only after WriteFile accepts the transfer, and cleared when the transfer completes.
        /// </summary>
        private IConnection _connection;

        public DeployConfigurationWindowViewModel()
        {
            // Fills _connectionManager, which DisposeConnection needs later.
            IoC.SatisfyImports(this);

            // Settings already exists here, because property initializers run before the
            // constructor body. IPAddress.Parse throws if the stored text is not a valid address.
            Address = IPAddress.Parse(Settings.LastAddress);
            FilePath = Settings.LastPath;
        }
        
        /// <summary>
        /// A new FileInfo is built on every read, so it follows the current FilePath and the file's
        /// state on disk. A null path throws.
        /// </summary>
        private FileInfo FileInfo => new FileInfo(FilePath);
        private LocalSettings Settings { get; } = new LocalSettings();

        public string MainTitle => string.Format(Strings.SR.Window_Title, Strings.SR.IO210BC_Name);

        public DeployStatus Status
        {
            get => _status;
            set
            {
                if (_status == value)
                    return;
                _status = value;
                RaisePropertyChanged(nameof(Status));

                // Notify the commands that their state might have changed.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public IPAddress Address
        {
            get => _address;
            set
            {
                if (_address == value)
                    return;

                _address = value;
                RaisePropertyChanged(nameof(Address));

                // A null address is kept but not persisted, so the last stored address stays in
                // settings.
                if (_address != null)
                    Settings.LastAddress = _address.ToString();
            }
        }

        /// <summary>
        /// Requires a non-null Address.
        /// </summary>
        public CommsAddress CommsAddress => CommsAddress.CreateIPAddress(Address.ToString());

        public string FilePath
        {
            get => _path;
            set
            {
                if (_path == value)
                    return;

                _path = value;
                // The path is persisted before the change notification, even when it is null or
                // empty.
                Settings.LastPath = value;
                RaisePropertyChanged(nameof(FilePath));

                // Any message from an earlier attempt no longer applies to the new path.
                ClearNotification();
            }
        }

        /// <summary>
        /// Gets command to open file browser dialog to find configuration file.
        /// </summary>
        public ICommand BrowseFileCommand => new DelegateCommand(ExecuteFileBrowser, CanExecuteFileBrowse);

        /// <summary>
        /// Gets command to execute file deployment to bus coupler.
        /// </summary>
        public ICommand DeployFileCommand => new DelegateCommand(ExecuteFileDeploy, CanExecuteFileDeploy);

        public Notification Notification
        {
            get => _notification;
            set
            {
                if (_notification == value)
                    return;

                _notification = value;
                RaisePropertyChanged(nameof(Notification));
            }
        }

        /// <summary>
        /// Deploy needs a non-empty path and no deploy in progress; the Status setter makes the
        /// view query this again.
        /// </summary>
        private bool CanExecuteFileDeploy() => !string.IsNullOrEmpty(FilePath) && Status != DeployStatus.InProgress;

        private void ExecuteFileDeploy()
        {
            ClearNotification();

            if (!IsFileValid())
                return;

            // Status is set before connecting, so both commands are disabled while the background
            // connection runs.
            Status = DeployStatus.InProgress;
            Notification = Notification.AttemptConnection(Address);
            
            ConnectionService service = new ConnectionService(CommsAddress);
            // This handler runs on the UI thread, because ConnectionService raises the event
            // through the dispatcher.
            service.ConnectionEstablished += (sender, args) => ProcessConnection(args.Connection);
            service.EstablishConnection();
        }

        private void FileOperations_FileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            // The connection is disconnected before the outcome is reported, which also detaches
            // this handler.
            if (_connection != null)
            {
                DisposeConnection(_connection);
                _connection = null;
            }

            if (e.Ok)
            {
                SetSuccess();
            }
            else
            {
                Notification notification;
                // Example: a FileStatus whose int value is -21 shows the timeout message with the
                // address. Any other failing status shows its own value in the generic message.
                if ((int) e.FileStatus == CommsTimeoutFileStatus)
                {
                    notification = Notification.Timeout(Address);

                }
                else
                {
                    notification = Notification.GenericTransferError(e.FileStatus);
                }

                SetFail(notification);
            }
        }

        private void ExecuteFileBrowser()
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                InitialDirectory = FileInfo.DirectoryName,
                Filter = SmlFileFilter,
                Title = Strings.SR.BrowseDialog_Title,
                Multiselect = false
            };

            // ShowDialog returns bool?, so only an explicit true updates FilePath. That update
            // also persists the path and clears the notification.
            if (dialog.ShowDialog() == true)
                FilePath = dialog.FileName;
        }

        private bool CanExecuteFileBrowse() => Status != DeployStatus.InProgress;

        private void ProcessConnection(IConnection connection)
        {
            Notification notify = null;
            // Statuses other than the two handled cases leave notify null, so SetFail shows no
            // message.
            switch (connection.IdentificationStatus)
            {
                case IdentificationStatus.IdentificationComplete:
                    if (IsBusCoupler(connection))
                    {
                        // The handler is subscribed before WriteFile, so a completion raised
                        // during the call still reaches it. DisposeConnection removes it again.
                        connection.FileOperations.FileTransferComplete += FileOperations_FileTransferComplete;
                        if (connection.FileOperations.WriteFile(FilePath, SmlDestinationPath,
                            FileReadWriteOptions.Default))
                        {
                            // The connection is kept only once the write has started, so the
                            // completion handler can dispose of it.
                            _connection = connection;
                            Notification = Notification.DeployingFile(Address, FileInfo.Name);
                            // Returning skips the failure path, and the connection stays open
                            // until the transfer completes.
                            return;
                        }
                    }
                    else
                        notify = Notification.IncorrectDevice(Address);
                    // If WriteFile returns false, notify is still null, so Status becomes Fail
                    // with no message.
                    break;
                case IdentificationStatus.IdentificationTimedOut:
                    notify = Notification.Timeout(Address);
                    break;
            }
            
            // Reached for a wrong device, a timeout, a refused write or an unhandled status; the
            // connection is dropped immediately.
            SetFail(notify);
            DisposeConnection(connection);
        }

        private bool IsFileValid()
        {
            if (!FileInfo.Exists)
            {
                Notification = Notification.FileNotExist(FileInfo.FullName);
                return false;
            }

            try
            {
                // FileShare.ReadWrite allows the header to be read even while another process
                // holds the file open for writing.
                using (var bs = new BinaryReader(File.Open(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    byte mByte = Convert.ToByte('S');
                    byte lByte = Convert.ToByte('M');
                    byte lByte2 = Convert.ToByte('L');
                    // ReadBytes returns fewer bytes at the end of the file. For a file under three
                    // bytes, the indexing below throws and the catch reports the file as invalid.
                    byte[] bytes = bs.ReadBytes(3);

                    // The first three bytes must be ASCII 'S', 'M', 'L' in that order. For
                    // example, a file that starts with "SMX" fails at bytes[2].
                    if (bytes[0] != mByte || bytes[1] != lByte || bytes[2] != lByte2)
                    {
                        Notification = Notification.InvalidFile(FileInfo.Name);
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // Unlike the header check, this message shows the full path rather than the file
                // name.
                Notification = Notification.InvalidFile(FilePath);
                return false;
            }
            
            return true;
        }

        private void SetSuccess()
        {
            Notification = Notification.DeploySuccessful(Address, FileInfo.Name);
            Status = DeployStatus.Success;
        }

        private void SetFail(Notification notify)
        {
            Notification = notify;
            // Fail is not InProgress, so both commands become available again.
            Status = DeployStatus.Fail;
        }

        private void ClearNotification()
        {
            Notification = null;
        }

        /// <summary>
        /// A null connection counts as not matching.
        /// </summary>
        private bool IsBusCoupler(IConnection connection) =>
            connection?.DeviceIdentification.Version.Contains(BusCouplerDDF) ?? false;

        private void DisposeConnection(IConnection connection)
        {
            connection.FileOperations.FileTransferComplete -= FileOperations_FileTransferComplete;
            // Disconnects every connection to the current address, not only the one passed in; the
            // handler is detached first.
            _connectionManager.DisconnectAllConnections(CommsAddress);
        }
    }
}
