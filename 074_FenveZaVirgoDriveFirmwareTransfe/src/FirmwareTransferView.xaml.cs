/*
 * Drives the firmware download for one device across two pages and a single Connection. The start
 * page gathers drive details and file choices; Next builds the download page from them and swaps
 * the buttons. Each FileDownload request picks the power file or the drive file, connects on first
 * use and starts the transfer. The Connection's progress, completion, failure and timeout events
 * are marshalled through the dispatcher before they touch the page. Closing is refused
 * mid-download, and the connection is disconnected once the window has closed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using FenveZa.CommsServer;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Drive.FirmwareTransfer.Common;
using FenveZa.Virgo.Drive.FirmwareTransfer.Events;
using FenveZa.Virgo.Drive.FirmwareTransfer.Options;
using FenveZa.Virgo.Drive.FirmwareTransfer.Strings;
using Protocol = FenveZa.Connection.Protocol;

namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
    /// <summary>
    /// The firmware transfer window: the start page for the drive, then on Next the download page, whose
    /// download button sends the chosen files through a <see cref="Connection"/>. A power firmware file goes
    /// first; when it is done the page waits for the drive and asks for the drive firmware file in turn.
    /// </summary>
    public partial class FirmwareTransferView : Window
    {
        /// <summary>
        /// Made lazily on the first download and reused, so a power transfer and the drive transfer
        /// after it share one connection and one set of handlers.
        /// </summary>
        private readonly IDevice _device;
        private readonly OlympianStartPageView _startPage;
        private DownloadPageView _downloadPage;
        private Connection _connection;

        public FirmwareTransferView(IDevice device, string controlFirmwarePath, string powerFirmwarePath)
        {
            InitializeComponent();
            Title = SR.FirmwareTransfer;
            // The button text is the enum member's name, not a localised string.
            NextButton.Content = nameof(ButtonType.Next);
            DownloadButton.Content = SR.FirmwareTransfer;
            _device = device;

            // Missing data falls back: a device with no classifier gives an empty drive id, and a
            // device without that parameter gives a hardware-enable value of 0.
            _startPage = new OlympianStartPageView
            {
                Device = device,
                DriveID = device.Classifier?.DeviceName ?? "",
                DriveFirmwareVersion = new FirmwareVersion(device.FirmwareVersion),
                IsDriveFirmwareUpdatable = true,
                HardwareEnableValue = device.Parameter(6, 29)?.Value ?? (PValue)0m
            };
            _startPage.SetManualPath(controlFirmwarePath, powerFirmwarePath);
            _startPage.FilePathManager = new FilePathManager(device);
            _startPage.SlotSelection = SlotNumbers.Drive;

            PageHost.Content = _startPage;
            NextButton.DataContext = _startPage;
            Closing += OnClosing;
            Closed += OnClosed;
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // Each Next press builds a new download page from the start page's current file
            // choices. The Next button is hidden afterwards, so this runs once.
            _downloadPage = new DownloadPageView
            {
                FileName = _startPage.FileName,
                FileType = _startPage.FileType,
                PowerFileName = _startPage.PowerFileName,
                PowerFileType = _startPage.PowerFileType
            };
            _downloadPage.DownloadActionRequested += (s, args) => _downloadPage.DoTransfer();
            _downloadPage.FileDownload += OnFileDownload;
            // A close request from the page simply closes the window, which OnClosing may still
            // refuse during a download.
            _downloadPage.DialogClosing += (s, args) => Close();

            PageHost.Content = _downloadPage;
            NextButton.Visibility = Visibility.Collapsed;
            DownloadButton.DataContext = _downloadPage;
            ActionButton.DataContext = _downloadPage;
            DownloadButton.Visibility = Visibility.Visible;
            ActionButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Sends the power firmware file if one is chosen and not yet sent, otherwise the drive firmware file.
        /// </summary>
        private void OnFileDownload(object sender, EventArgs e)
        {
            // Example: with a power file chosen, a type other than NOT_REQUIRED and
            // PowerTransferFinished false, the power file is sent. Once completion has set the
            // flag, the next call sends the drive file.
            var sendPower = !_downloadPage.PowerTransferFinished
                            && !string.IsNullOrEmpty(_downloadPage.PowerFileName)
                            && _downloadPage.PowerFileType != FileHeaderKey.NOT_REQUIRED;

            if (_connection == null)
            {
                _connection = new Connection(_device) { IsOlympian = true };
                _connection.FileTransferProgressChanged += OnFileTransferProgressChanged;
                _connection.FileTransferCompleted += OnFileTransferCompleted;
                _connection.FileTransferFailed += OnFileTransferFailed;
                _connection.Timeout += (s, args) => Dispatcher.BeginInvoke(new Action(() => _downloadPage.Timeout()));
            }

            // Type and name are set on every call, so the same connection switches from the power
            // file to the drive file.
            _connection.FileType = sendPower ? _downloadPage.PowerFileType : _downloadPage.FileType;
            _connection.FileName = sendPower ? _downloadPage.PowerFileName : _downloadPage.FileName;

            // An open connection is reused. A failed connect ends the attempt with the page marked
            // Failed, and nothing is sent.
            if (!_connection.IsConnected && !_connection.DoConnect(_device))
            {
                _downloadPage.ShowProgress(SR.FailedToConnectToDrive);
                _downloadPage.ButtonAction = DialogAction.Failed;
                return;
            }

            _downloadPage.CommsAddress = _connection.CommsAddress;
            _downloadPage.IsUpdatingDriveFirmware = true;
            _downloadPage.RefreshView();

            if (_connection.GetDeviceConnectionSettings().Protocol == Protocol.TwinCATADS)
            {
                // Over EtherCAT only the drive firmware can be sent (FoE writes the drive's firmware file).
                if (sendPower)
                {
                    _downloadPage.ShowProgress(SR.DrivePowerFirmwareCannotBeUpdated);
                    // Marking the power transfer finished sends later requests straight to the
                    // drive file.
                    _downloadPage.PowerTransferFinished = true;
                    _connection.FileType = _downloadPage.FileType;
                    _connection.FileName = _downloadPage.FileName;
                }
                _downloadPage.ShowProgress(SR.StartingDriveFirmwareDownload);
                // This path never sets the download timeouts that the other path does.
                _connection.TransferFileFoE();
                return;
            }

            _downloadPage.ShowProgress(sendPower ? SR.StartingPowerFirmwareDownload : SR.StartingDriveFirmwareDownload);
            // Download timeouts are set before the transfer; completion of the drive file and
            // failure both restore the original ones.
            _connection.SetTimeoutsForDownload();
            _connection.TransferOlympianDriveFirmware();
        }

        private void OnFileTransferProgressChanged(object sender, EventArgs e)
        {
            if (e is FileTransferProgressChangedEventArgs progress)
            {
                Dispatcher.BeginInvoke(new Action(() => _downloadPage.PercentProgress = progress.ProgressPercentage));
            }
        }

        private void OnFileTransferCompleted(object sender, EventArgs e)
        {
            var completed = e as FileTransferCompletedArgs;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A completed power image of either type is not the end. The page is told the
                // power part is done, and the connection keeps its download timeouts for the drive
                // file.
                if (completed != null && (completed.FileType == FileHeaderKey.AD_POWER_IMAGE || completed.FileType == FileHeaderKey.LF_POWER_IMAGE))
                {
                    _downloadPage.ShowProgress(SR.DownloadPowerComplete);
                    _downloadPage.PowerTransferFinished = true;
                    _downloadPage.PowerDownloadFinished();
                    return;
                }

                // Only a drive-file completion restores the timeouts and marks the dialog
                // Downloaded.
                _connection.RestoreOriginalTimeouts();
                _downloadPage.IsUpdatingDriveFirmware = false;
                _downloadPage.RefreshView();
                _downloadPage.DownloadFinished(completed?.ProgrammingTime);
                _downloadPage.ShowProgress(SR.FirmwareTransferView_ConnectionFileTransferCompleted_Download_to_drive_complete);
                _downloadPage.ButtonAction = DialogAction.Downloaded;
            }));
        }

        private void OnFileTransferFailed(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _connection.RestoreOriginalTimeouts();
                _downloadPage.IsUpdatingDriveFirmware = false;
                _downloadPage.RefreshView();
                _downloadPage.ShowProgress(SR.DownloadFailed);
                _downloadPage.ButtonAction = DialogAction.Failed;
            }));
        }

        /// <summary>
        /// Before Next there is no download page, so the null check lets the window close freely.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            // The drive is not left half programmed: the window stays open while a file is being sent.
            e.Cancel = _downloadPage?.ButtonAction == DialogAction.Downloading;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // Disconnect runs only if a download was started, because only then does a connection
            // exist.
            _connection?.Disconnect();
        }
    }
}
