/*
 * Sends firmware, option-module, power and derivative images to a drive over RTU, Ethernet,
 * Bluetooth LE or TwinCAT ADS, then defaults the drive and brings the PC's communications back. A
 * caller sets FileType and FileName, connects through DoConnect, and runs one Transfer* entry
 * point. That entry point resets the drive where needed, sets the transfer flags and starts an
 * asynchronous disk write through TransferFile. Progress, timeout and error callbacks from the
 * owned async user share those flags to decide between retrying, waiting, resetting, completing
 * and failing. Afterwards ResetDefaultAndResetDrive and RestoreCommsAndReconnect rely on settings
 * captured earlier by SetOriginalDeviceConnectionSettings, while blocking reads and writes go
 * through the injected sync-comms service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FenveZa.Common;
using FenveZa.Connection;
using FenveZa.CommsServer;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.Connections.TwinCATADSSupport;
using FenveZa.Services.Devices.Connections;
using FenveZa.Slots;
using FenveZa.Virgo.Drive.FirmwareTransfer.Common;
using FenveZa.Virgo.Drive.FirmwareTransfer.Events;
using FenveZa.Virgo.Drive.FirmwareTransfer.Exceptions;
using FenveZa.Virgo.Drive.FirmwareTransfer.Options;
using FenveZa.Virgo.Drive.FirmwareTransfer.Strings;
using FenveZa.Virgo.Drive.FirmwareTransfer.Utilities;
using FenveZa.Common.Extensions;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Core;
using NLog;
using Protocol = FenveZa.Connection.Protocol;
using CommsProtocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
    /// <summary>
    /// One instance owns a single async comms user and a single data loop user for its lifetime;
    /// both are wired to this object's handlers in the constructor, so every transfer and parameter
    /// read made through the instance reports back here.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Only consulted after an option image reaches 100%, where it lengthens the wait for
        /// EtherCAT, Ethernet and PROFINET images to 160 s.
        /// </summary>
        public bool IsOlympian { get; set; }

        /// <summary>
        /// Set by Connect from the final start status and cleared by Disconnect; nothing else in
        /// this class reads it.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Exposes the address chosen by the most recent Connect; it stays null until a connection
        /// has been attempted.
        /// </summary>
        public CommsAddress CommsAddress => _commsAddress;

        /// <summary>
        /// Resolved from IoC in the constructor and used for every blocking request/response:
        /// parameter reads and writes, sync resets and identify checks.
        /// </summary>
        private readonly ISyncCommsTasks _syncCommsTasks;
        /// <summary>
        /// Set only by Connect; for RTU and several Ethernet cases it already carries an option
        /// slot, so async writes, resets and file transfers sent to it reach that slot.
        /// </summary>
        private CommsAddress _commsAddress;
        private CommsProtocol _protocol;
        /// <summary>
        /// Captured once at construction through the static ASynchronousCommsUser.Timeouts call,
        /// before any download widening, so RestoreOriginalTimeouts can always return to the
        /// pre-download values.
        /// </summary>
        private readonly CommunicationsTimeouts _originalTimeouts;
        private CommunicationsTimeouts _downloadTimeouts;
        /// <summary>
        /// Set by each Transfer* entry point; the completion handler subtracts it from the current
        /// time to build the programming-time message.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Set by error responses and by the user cancelling after repeated timeouts; read when
        /// progress reaches 100% to choose between the failed and completed paths.
        /// </summary>
        private bool _downloadFailed;

        /// <summary>
        /// Its Response event is wired in the constructor, while FileTransferProgressChanged is
        /// attached by TransferFile and detached on completion, retry or cancel so it is not
        /// attached twice.
        /// </summary>
        private readonly ASynchronousCommsUser _acu = new ASynchronousCommsUser();
        /// <summary>
        /// Polls parameters registered through AddParameterToLoop and raises updates that
        /// DLUParameterValueUpdated forwards as ParameterRead.
        /// </summary>
        private readonly DataLoopUser _dlu = new DataLoopUser();
        public event EventHandler FileTransferProgressChanged;
        public event EventHandler FileTransferCompleted;
        public event EventHandler FileTransferFailed;
        public event EventHandler Timeout;
        /// <summary>
        /// True from the moment an entry point starts a transfer until success, failure or cancel;
        /// it gates progress forwarding and the timeout retry logic.
        /// </summary>
        private bool _fileTransferInProgress;
        /// <summary>
        /// Set once a transfer completes so that timeouts and error statuses caused by the expected
        /// drive or option reset are absorbed instead of reported as failures.
        /// </summary>
        private bool _fileTransferAwaitingReset;
        /// <summary>
        /// Lets only the first FAILED_FILE_ERROR_RESPONSE trigger the delayed reset; later ones
        /// fall through to the generic failure branch.
        /// </summary>
        private bool _fileTransferAwaitingSecondReset;

        public event EventHandler ParameterRead;
        public event EventHandler<IdentifyCompletedArgs> IdentifyCompleted;
        public event EventHandler ParameterFileProgressChanged;
        public event EventHandler FileNotOpenedError;
        public event EventHandler DriveResetAndDefaultCompleted;
        public event EventHandler GettingDefaultSettings;
        public event EventHandler ClearingDerivativeNumber;
        public event EventHandler TransferringDerivativeImage;

        public event EventHandler WaitingForDriveInternalFileTransfer;

        /// <summary>
        /// Counts timeout retries for the current transfer; each entry point sets it to 0, and so
        /// does the user choosing OK in the retry dialog.
        /// </summary>
        private int _currentTry;

        /// <summary>
        /// Target paths on the drive; TransferFile picks one from FileType and returns false for
        /// any type without a mapping.
        /// </summary>
        private const string FirmwarePath = "/fw/app";
        private const string FirmwarePath_V2 = "/fw/app_v2";
        private const string PowerFirmwarePath = "/power/501";
        private const string DerivativePath = "/sys/prog/deriv";

        /// <summary>
        /// A transfer that times out is restarted on tries 1 to 5; the sixth timeout shows the
        /// retry dialog instead.
        /// </summary>
        private const int NumRetries = 5;

        /// <summary>
        /// Only TransferDerivativeImage assigns it, so the DERIVATIVE_IMAGE completion path depends
        /// on that method having run first.
        /// </summary>
        private ParameterValue _previouslyLoadedDefaults; // this is loaded on the fly in the middle of a flash so it's not available at the start of a connection
       
        /// <summary>
        /// Drives target path, chunk size, the Ethernet address form chosen in Connect and the
        /// post-transfer waits, so it must be set before Connect as well as before a transfer.
        /// </summary>
        public FileHeaderKey FileType { get; set; }
        /// <summary>
        /// Local file to send; when empty, TransferFile returns false without starting anything.
        /// </summary>
        public string FileName { get; set; }
        public int MCI210Slot { get; set; }
        public int NumMCI210Modules { get; set; }
        /// <summary>
        /// Set by the constructor and replaced by DoConnect; slot, classifier and parameter lookups
        /// all read it.
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        /// True only for whole-drive entry points (Helium, Olympian Refresh, GT8, GT8 v2,
        /// Olympian); ResetDefaultAndResetDrive skips the defaulting steps unless it is set.
        /// </summary>
        private bool _isDriveFirmware;
        public bool IsDriveFirmware => _isDriveFirmware;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds the task started by TransferFileFoE; nothing else in this class waits on it.
        /// </summary>
        private Task _FoETransferTask;

        #region Events

        /// <summary>
        /// A public delegate field rather than an event; entry points and ResetDefaultAndResetDrive
        /// send step text through it, usually a step message with false followed by SR.Done with
        /// true.
        /// </summary>
        public EventHandler<NotifyProgressArgs> NotifyProgress;
        #endregion

        #region Originals

        private ConnectionSettings _originalDeviceConnectionSettings;
        // this is the original connection settings from the device we are updating
        // this updates when the device connection is set.  This is prior to re-comissioning
        // the drive.  This is used to support recommisioning the port
        public ConnectionSettings OriginalDeviceConnectionSettings
        {
            // Each read builds a fresh ConnectionSettings from the stored value, so every use in
            // RestoreCommsAndReconnect gets a new object.
            get => new ConnectionSettings(_originalDeviceConnectionSettings, null);
            private set => _originalDeviceConnectionSettings = value;
        }
        /// <summary>
        /// Needs to run while the device still reports its pre-flash settings, since
        /// RestoreCommsAndReconnect later reconnects from this snapshot.
        /// </summary>
        public void SetOriginalDeviceConnectionSettings()
        {
            OriginalDeviceConnectionSettings = GetDeviceConnectionSettings();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Throws ArgumentNullException when no device is given, then snapshots the global timeouts
        /// and wires the async and data loop callbacks before any connection exists.
        /// </summary>
        public Connection(IDevice device)
        {
            Device = device ?? throw new ArgumentNullException($@"{nameof(device)} cannot be null.");
            // Captured here, ahead of any SetTimeoutsForDownload call, so that restoring cannot
            // pick up widened download values.
            _originalTimeouts = ASynchronousCommsUser.Timeouts();
            _acu.Response += ACUResponse;
            _dlu.ParameterValueUpdated += DLUParameterValueUpdated;
            _syncCommsTasks = IoC.GetInstance<ISyncCommsTasks>();
        }

        #endregion
        #region PRP
        /// <summary>
        /// Translates a data loop update into ParameterRead with menu, parameter, value and the OK
        /// flag of the update.
        /// </summary>
        private void DLUParameterValueUpdated(object sender, ParameterUpdatedEventArgs e)
        {
            ParameterRead?.Invoke(this, new ParameterReadArgs(e.Parameter.ParameterID.Menu, e.Parameter.ParameterID.Parameter, e.Parameter.Value, e.Ok));
        }

        /// <summary>
        /// Forwards each progress step of a firmware write. At 100% it either reports failure, if
        /// an error was flagged earlier, or runs the per-type settle waits and resets and then
        /// raises FileTransferCompleted.
        /// </summary>
        private void ACUFileTransferProgressChanged(object sender, FileTransferProgressChangedEventArgs e)
        {
            // Progress that arrives after a cancel or failure has cleared the flag is dropped, so
            // a late 100% cannot raise completion.
            if (_fileTransferInProgress)
            {
                FileTransferProgressChanged?.Invoke(this, e);

                if (e.ProgressPercentage == 100)
                {
                    if (_downloadFailed)
                    {
                        // An error status arrived before the final progress step, so the widened
                        // timeouts are undone and the busy cursor is cleared along with the
                        // failure report.
                        RestoreOriginalTimeouts();

                        FileTransferFailed?.Invoke(this, new EventArgs());
                        _fileTransferInProgress = false;
                        Mouse.OverrideCursor = Cursors.Arrow;
                    }
                    else
                    {
                        _fileTransferInProgress = false;
                        // From here on, timeouts and error statuses caused by the module or drive
                        // rebooting are absorbed by ACUResponse instead of being reported.
                        _fileTransferAwaitingReset = true;
                        _fileTransferAwaitingSecondReset = false;

                        if (FileType == FileHeaderKey.ETHERNET_FF_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.MCI_V1_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.MCI_V2_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.ETHERNET_V2_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.PROFINET_V2_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.PROFINET_SR_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.PROFINET_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.BACNETIP_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.SAFETY_APPLICATION_IMAGE)
                        {
                            //For Option Modules we need to be a bit more advanced here and wait for the option to reset and for the 
                            // module to be fully detettced and operational by the drive.  We wait for a fixed amount then we set 
                            BlockingWaitDialog.Block(25000, SR.Connection_Waiting_for_option_slot_reset);
                            // Network-type option images get a 25 s wait, a synchronous reset with
                            // type value 3 and a further 25 s for the drive to detect the slot
                            // again.
                            IssueSyncReset(3);
                            WaitingForDriveInternalFileTransfer?.Invoke(this, new EventArgs());
                            BlockingWaitDialog.Block(25000, SR.Waiting_for_drive_option_slots); // wait an additional 25 secs for drive to recognize the slot with the module
                        }

                        // Wait for the drive to initialise the option
                        if (FileType == FileHeaderKey.PROFIBUS_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.POWERLINK_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.VARAN_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.DEVICENET_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.PROFINET_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.PROFINET_V2_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.PROFINET_SR_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.UNI_ENCODER_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.CANOPEN_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.ENCODER_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.ETHERCAT_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.IOPLUS_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.ETHERNET_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.INTERBUS_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.SAFETY_APPLICATION_IMAGE)
                        {
                            // PROFINET, PROFINET V2, PROFINET SR and SAFETY images appear in both
                            // lists, so they get the earlier 50 s of waits plus this one.
                            WaitingForDriveInternalFileTransfer?.Invoke(this, new EventArgs());
                            BlockingWaitDialog.Block(10000);
                            Mouse.OverrideCursor = Cursors.Wait;

                            // Base wait of 80 s. EtherCAT, PROFINET V2 and PROFINET SR raise it to
                            // 100 s; on an Olympian drive, EtherCAT, Ethernet and PROFINET go to
                            // 160 s. For example, PROFINET V2 on Olympian stays at 100 s.
                            uint optionTimeout = 80000;
                            if (FileType == FileHeaderKey.ETHERCAT_APPLICATION_IMAGE ||
                                FileType == FileHeaderKey.PROFINET_V2_APPLICATION_IMAGE ||
                                FileType == FileHeaderKey.PROFINET_SR_APPLICATION_IMAGE)
                            {
                                optionTimeout = 100000;
                            }
                            // if Olympian increase refresh time
                            // EtherCAT needs more time.
                            if (IsOlympian)
                            {
                                if (FileType == FileHeaderKey.ETHERCAT_APPLICATION_IMAGE ||
                                    FileType == FileHeaderKey.ETHERNET_APPLICATION_IMAGE ||
                                    FileType == FileHeaderKey.PROFINET_APPLICATION_IMAGE)
                                {
                                    optionTimeout = 160000;
                                }
                            }

                            BlockingWaitDialog.Block(optionTimeout, SR.Waiting_for_drive_option_slots);
                        }

                        // I/O images only need a short 5 s pause and no extra reset.
                        if (FileType == FileHeaderKey.IO24PLUS_APPLICATION_IMAGE || FileType == FileHeaderKey.IO_V2_APPLICATION_IMAGE)
                        {
                            WaitingForDriveInternalFileTransfer?.Invoke(this, new EventArgs());
                            BlockingWaitDialog.Block(5000);
                        }

                        if (FileType == FileHeaderKey.DERIVATIVE_IMAGE) // HACK - no other way to make the change take effect
                        {
                            // pval refers to the same object as _previouslyLoadedDefaults, which
                            // TransferDerivativeImage turned into a boolean write, so its type is
                            // put back to INT16 here before it is written to menu 0 parameter 0.
                            var pval = _previouslyLoadedDefaults;
                            pval.DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.INT16_TYPE;
                            // A stored value of 0 is replaced with 1233; any other value, such as
                            // 1240, is written back as it was.
                            pval.INTData = _previouslyLoadedDefaults.INTData == 0 ? 1233 : _previouslyLoadedDefaults.INTData;
                            var req = new ECMPWriteRequest();
                            var parmIdDps = new ParameterIDAndValueAndDPs(new ParameterID(0, 0), pval, 0);
                            req.Parameters.Add(parmIdDps);
                            _acu.Write(_commsAddress, req);

                            var reset = new ECMPResetRequest(ResetType.PowerFixedOptionsValue);
                            // The power-fixed-options reset follows the write immediately, with no
                            // wait, so the drive picks up the rewritten value on restart.
                            _acu.Reset(_commsAddress, reset);
                        }

                        // Only the Minutes and Seconds parts are formatted; for example, a start
                        // at 10:00:00 and an end at 10:01:15 give 1 and 15.
                        TimeSpan programmingTime = DateTime.Now.Subtract(_startTime);
                        var sb = new StringBuilder();
                        sb.AppendFormat(SR.ProgrammingTimeMessage, programmingTime.Minutes, programmingTime.Seconds);
                        // Detached before completion is raised so that a following TransferFile,
                        // which attaches again, does not deliver each progress step twice.
                        _acu.FileTransferProgressChanged -= ACUFileTransferProgressChanged;

                        if (FileType == FileHeaderKey.PROFIBUS_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.POWERLINK_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.VARAN_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.DEVICENET_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.PROFINET_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.UNI_ENCODER_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.CANOPEN_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.ENCODER_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.ETHERCAT_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.IOPLUS_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.ETHERNET_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.INTERBUS_APPLICATION_IMAGE ||
                            FileType == FileHeaderKey.SAFETY_APPLICATION_IMAGE)
                        {
                            // These option images get a further power-fixed-options reset; the
                            // flag makes the timeout or error caused by that reset count as the
                            // expected one.
                            _fileTransferAwaitingReset = true;
                            var reset = new ECMPResetRequest(ResetType.PowerFixedOptionsValue);
                            _acu.Reset(_commsAddress, reset);

                            BlockingWaitDialog.Block(10000, SR.Connection_Waiting_for_option_slot_reset);
                        }

                        // Power images keep the widened download timeouts after completion; every
                        // other type restores the originals here.
                        switch (FileType)
                        {
                            case FileHeaderKey.LF_POWER_IMAGE:
                            case FileHeaderKey.AD_POWER_IMAGE:
                                break;
                            default:
                                RestoreOriginalTimeouts();
                                break;
                        }
                        FileTransferCompleted?.Invoke(this, new FileTransferCompletedArgs(sb.ToString(), FileType));
                    }
                }
            }
        }

        /// <summary>
        /// Central handler for async responses. Timeouts drive the retry logic, OK responses raise
        /// read or identify results, and other statuses either end an expected reset quietly or
        /// mark the transfer failed.
        /// </summary>
        private void ACUResponse(ASynchronousCommsUser user, object theResponseData, T_RESPONSE_STATUS status)
        {
            if (status == T_RESPONSE_STATUS.RESPONSE_TIMED_OUT)
            {
                // Timeouts are handled only when something subscribes to Timeout, and that
                // includes the retry logic for an in-progress transfer.
                if (Timeout != null)
                {
                    if (_fileTransferInProgress)
                    {
                        // Retry
                        _currentTry++;

                        // Example: timeouts 1 to 5 restart the transfer silently; the sixth shows
                        // the dialog, where OK resets the count to 0 and restarts, and Cancel ends
                        // the transfer.
                        if (_currentTry <= NumRetries)
                        {
                            // Detached before TransferFile attaches it again so that progress is
                            // not handled twice.
                            _acu.FileTransferProgressChanged -= ACUFileTransferProgressChanged;
                            TransferFile();
                        }
                        else
                        {
                            MessageBoxResult showMsgResult = MessageDialog.Show(
                                                                            SR.FirmwareCommunicationFailMessage + "\n\r"
                                                                                                                + SR.FirmwareCommunicationFailMessage1
                                                                            , SR.FirmwareCommunicationsFailTitle
                                                                            , MessageBoxButton.OKCancel
                                                                            , MessageBoxImage.Warning
                                                                            , MessageBoxResult.OK
                                                                            , MessageBoxFlags.None
                                                                           );

                            if (showMsgResult == MessageBoxResult.OK)
                            {
                                _currentTry = 0;
                                _acu.FileTransferProgressChanged -= ACUFileTransferProgressChanged;
                                TransferFile();
                            }
                            else
                            {
                                // stop the download
                                try
                                {
                                    FileTransferFailed?.Invoke(this, new EventArgs());
                                    Trace.WriteLine("DM Connection::ACUResponse.. " + "fileTransferInProgress=false");
                                }
                                finally
                                {
                                    // Inside finally so that the flags are cleared and the handler
                                    // detached even when a FileTransferFailed subscriber throws.
                                    _downloadFailed = true;
                                    _fileTransferInProgress = false;
                                    _acu.FileTransferProgressChanged -= ACUFileTransferProgressChanged;
                                }
                            }
                        }
                    }
                    else if (!_fileTransferAwaitingReset) // Suppress the message on the last timeout when the drive is reset automatically
                    {
                        // A timeout outside a transfer is reported to subscribers and traced,
                        // unless it is the timeout that follows an expected reset.
                        Timeout(this, new EventArgs());

                        // Dump error to trace
                        var sb = new StringBuilder();
                        if (theResponseData != null)
                        {
                            sb.AppendFormat("Timeout: ResponseData {0}", theResponseData);
                        }
                        sb.AppendFormat(" Timeout: Status {0} ", status);
                        Trace.WriteLine(sb.ToString());
                    }
                }
            }
            else if (status == T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE && !_fileTransferAwaitingSecondReset)
            {
                // The first file error waits 20 s, then resets the drive with the
                // power-fixed-options type; later file errors reach the generic failure branch
                // below.
                BlockingWaitDialog.Block(20000); // give the notifications time to get through
                _fileTransferAwaitingSecondReset = true;
                var req = new ECMPResetRequest(ResetType.PowerFixedOptionsValue);
                _acu.Reset(_commsAddress, req);
            }
            else if (status == T_RESPONSE_STATUS.OK)
            {
                // A read response raises ParameterRead using only the first requested id and first
                // returned value; identify responses raise IdentifyCompleted; file read or write
                // responses detach the parameter-file progress handler.
                if (theResponseData is ECMPReadResponse param)
                {
                    var paramValue = param.ParameterValues[0].Value;
                    ParameterRead?.Invoke(this, new ParameterReadArgs(param.Request.Parameters[0].Menu, param.Request.Parameters[0].Parameter, paramValue, param.ParameterValues[0].OK));
                }
                else
                {
                    if (theResponseData is ECMPIdentifyResponse identifyResponse)
                    {
                        IdentifyCompleted?.Invoke(this, new IdentifyCompletedArgs(identifyResponse));
                    }
                    else if (theResponseData is FileReadDiskMessageResponse)
                    {
                        _acu.FileTransferProgressChanged -= ACUParameterFileTransferProgressChanged;
                    }
                    else if (theResponseData is FileWriteDiskMessageResponse)
                    {
                        _acu.FileTransferProgressChanged -= ACUParameterFileTransferProgressChanged;
                    }
                }

                var sb = new StringBuilder();
                if (theResponseData != null)
                {
                    sb.AppendFormat("Acu Response: ResponseData {0}", theResponseData);
                }
                sb.AppendFormat(" Acu Response: Status {0}", status);
                Trace.WriteLine(sb.ToString());
            }
            else
            {
                // Any other status while a reset is awaited is taken as the reset itself: timeouts
                // are restored, the flag is cleared and the handler blocks for 2 s without
                // reporting failure.
                if (_fileTransferAwaitingReset)
                {
                    RestoreOriginalTimeouts();
                    
                    _fileTransferAwaitingReset = false;
                    // Arbitrary sleep time, since option modules might not have the ability to provide completion status
                    // Wait another 2 seconds to finish
                    Thread.Sleep(2000);
                    return;
                }

                if (status == T_RESPONSE_STATUS.FAILED_FILE_NOT_OPENED)
                {
                    // A file that cannot be opened is reported through its own event, and the
                    // method returns before _downloadFailed is set or FileTransferFailed is
                    // raised.
                    Trace.WriteLine("DM Connection::ACUResponse.. " + "STATUS_FILE_NOT_OPEN(5)");
                    _acu.FileTransferProgressChanged -= ACUParameterFileTransferProgressChanged;
                    FileNotOpenedError?.Invoke(this, new EventArgs());
                    return;
                }
                else if (status == T_RESPONSE_STATUS.STATUS_WRONG_DATA_TYPE)
                {
                    // A wrong data type ends the transfer quietly: no failure flag and no failure
                    // event.
                    _acu.FileTransferProgressChanged -= ACUParameterFileTransferProgressChanged;
                    _fileTransferInProgress = false;
                    return;
                }
                else if (status == T_RESPONSE_STATUS.STATUS_FILE_WRONG_FILTER)
                {
                    // A wrong filter only detaches the parameter-file handler, then falls through
                    // to the generic failure handling.
                    _acu.FileTransferProgressChanged -= ACUParameterFileTransferProgressChanged;
                }
                else if (status == T_RESPONSE_STATUS.FAILED_FILE_ERROR_RESPONSE)
                {
                    Trace.WriteLine("DM Connection::ACUResponse.. " + "STATUS_FILE_FAILED");
                }
                // Generic failure. Clearing the in-progress flag makes any later progress,
                // including 100%, be ignored.
                _downloadFailed = true;
                _fileTransferInProgress = false;

                // Dump error to trace
                var sb = new StringBuilder();
                if (theResponseData != null)
                {
                    sb.AppendFormat("Acu Response: ResponseData {0}", theResponseData);
                }
                sb.AppendFormat(" Acu Response: Status {0}", status);
                Trace.WriteLine(sb.ToString());

                FileTransferFailed?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Converts a PC baud rate into the drive's baud-rate parameter index, for example 38400
        /// gives 7 and 115200 gives 10. Any rate not listed, such as 14400, gives 6, the same index
        /// as 19200.
        /// </summary>
        private uint GetRTUBaudRateParameterValueFromComms(ConnectionSettings settings)
        {
            switch (settings.BaudRate)
            {
                case 300:
                    return 0;
                case 600:
                    return 1;
                case 1200:
                    return 2;
                case 2400:
                    return 3;
                case 4800:
                    return 4;
                case 9600:
                    return 5;
                case 19200:
                    return 6;
                case 38400:
                    return 7;
                case 57600:
                    return 8;
                case 76800:
                    return 9;
                case 115200:
                    return 10;
                default:
                    return 6;
            }
        }

        /// <summary>
        /// Inverse of the mapping above, for example 8 gives 57600; a null value or an index
        /// outside 0 to 10 gives 19200.
        /// </summary>
        private int GetRTUBaudRateCommsValueFromParam(int? paramValue)
        {
            if (paramValue != null)
            {
                switch (paramValue.GetValueOrDefault())
                {
                    case 10:
                        return 115200;
                    case 9:
                        return 76800;
                    case 8:
                        return 57600;
                    case 7:
                        return 38400;
                    case 6:
                        return 19200;
                    case 5:
                        return 9600;
                    case 4:
                        return 4800;
                    case 3:
                        return 2400;
                    case 2:
                        return 1200;
                    case 1:
                        return 600;
                    case 0:
                        return 300;
                }
            }
            return 19200;
        }

        /// <summary>
        /// Re-raises parameter file progress to subscribers as ParameterFileProgressChanged.
        /// </summary>
        private void ACUParameterFileTransferProgressChanged(object sender, FileTransferProgressChangedEventArgs e)
        {
            ParameterFileProgressChanged?.Invoke(this, e);
        }
        #endregion

        /// <summary>
        /// Switches to the given device and connects with its current settings. An empty slot
        /// string means slot 0; a non-numeric string, null included, returns false without
        /// connecting.
        /// </summary>
        public bool DoConnect(IDevice device, string selectedSlot = "0")
        {
            Device = device;

            if (selectedSlot == "")
            {
                selectedSlot = "0";
            }

            var newSettings = GetDeviceConnectionSettings();
            if (!int.TryParse(selectedSlot, out var selectedSlotInt))
                return false;
            return Connect(newSettings, selectedSlotInt);
        }

        /// <summary>
        /// Only Ethernet connections read menu 24 parameter 2 on slot 0. The read status is
        /// ignored, so a failed read returns the INTData of a freshly built ParameterValue; other
        /// protocols return 0.
        /// </summary>
        public int GetSyncEthernetSoftwareVersion()
        {
            if (GetDeviceConnectionSettings().Protocol == Protocol.Ethernet)
            {
                SynchronousReadParameter(0, 24, 2, out var value);
                return value.INTData;
            }

            return 0;
        }

        /// <summary>
        /// Reads menu 11 parameter 67, or 79 for elevator drives, and classifies by the last
        /// decimal digit: for example 1237 ends in 7 and gives ARM, 1234 gives SH; a failed read
        /// gives Unidentified.
        /// </summary>
        public ControlBoardType GetSyncDriveControlBoardType(bool isElevator)
        {
            var slot = 0;
            var menu = 11;
            var param = 67;
            if (isElevator)
            {
                param = 79; // elevator control board
            }

            ControlBoardType ret = ControlBoardType.Unidentified;
            if (!SynchronousReadParameter(slot, menu, param, out var value))
            {
                return ret;
            }

            if (value != null)
            {
                if (value.UINTData % 10 >= 5)
                {
                    ret = ControlBoardType.ARM;
                }
                else
                {
                    ret = ControlBoardType.SH;
                }
            }

            return ret;
        }

        /// <summary>
        /// Does nothing unless isHelium is true; the identify result arrives later through
        /// ACUResponse as IdentifyCompleted.
        /// </summary>
        public void GetDriveIdAsync(bool isHelium)
        {
            if (isHelium)
            {
                var identify = new ECMPIdentifyRequest(new[] { T_IDENTIFY_ATTRIBUTE.IDENTIFY_ATTRIBUTE_TYPE });
                _acu.Identify(_commsAddress, identify);
            }
        }
        /// <summary>
        /// Reads menu 9 parameter 91 for elevator drives and menu 11 parameter 64 otherwise,
        /// ignoring the read status.
        /// </summary>
        public int GetDriveId(bool isElevator)
        {
            if (isElevator)
            {
                SynchronousReadParameter(0, 9, 91, out var value);
                return value.INTData;
            }
            else
            {
                SynchronousReadParameter(0, 11, 64, out var value);
                return value.INTData;
            }
        }

        /// <summary>
        /// Reads menu 98 parameter 62 on slot 0 and returns true when its value is below 105; the
        /// read status is ignored.
        /// </summary>
        public bool CheckEarlyGT8DrivePowerVersion()
        {
            //Check the processor id ot the drive to make sure this isn't a GT8 drive with an early firmware version
            SynchronousReadParameter(0, 98, 62, out ParameterValue pVal);
            return pVal.INTData < 105;
        }

        /// <summary>
        /// Blocking write of a single parameter; it returns true only when the response status is
        /// OK.
        /// </summary>
        public bool SynchronousWriteParameter(int slot, int menu, int parameter, ParameterValue value)
        {
            var req = new ECMPWriteRequest();
            var parmIdDps = new ParameterIDAndValueAndDPs(new ParameterID(menu, parameter), value, 0);
            req.Parameters.Add(parmIdDps);
            (T_RESPONSE_STATUS status, ECMPUserResponse response) rr;
            // A positive slot builds an option address from the primary address, in IP form or in
            // RTU form for RTU; slot 0 uses the connected address as it is, which may already
            // carry a slot from Connect.
            if (slot > 0)
            {
                var address = CommsAddress.CreateIPAddressWithOption(_commsAddress.PrimaryAddressAsString, slot);
                if (GetDeviceConnectionSettings().Protocol == Protocol.Rtu)
                {
                    address = CommsAddress.CreateRTUAddressWithOption(_commsAddress.PrimaryAddressAsInteger, slot);
                }
                rr = _syncCommsTasks.GetRequestResponse(_protocol, address, req);
            }
            else
            {
                rr = _syncCommsTasks.GetRequestResponse(_protocol, _commsAddress, req);
            }

            return rr.status == T_RESPONSE_STATUS.OK;
        }

        /// <summary>
        /// Blocking read of a single parameter. value always receives an object: the first returned
        /// value on an OK non-empty response, otherwise a freshly built ParameterValue; the return
        /// value is the status alone.
        /// </summary>
        public bool SynchronousReadParameter(int slot, int menu, int parameter, out ParameterValue value)
        {
            ParameterValue res = new ParameterValue();
            var req = new ECMPReadRequest(menu, parameter);

            CommsAddress address = null;

            switch(GetDeviceConnectionSettings().Protocol)
            {
                case Protocol.Rtu:
                    address = CommsAddress.CreateRTUAddress(_commsAddress.PrimaryAddressAsInteger, slot);
                    break;
                case Protocol.Ethernet:
                    address = CommsAddress.CreateIPAddressWithOption(_commsAddress.PrimaryAddress, slot);
                    break;
                case Protocol.BluetoothLE:
                    address = CommsAddress.CreateBluetoothAddress(_commsAddress.PrimaryAddress, slot);
                    break;
                case Protocol.TwinCATADS:
                    address = CommsAddress.CreateTwinCATADSAddress(_commsAddress.TwinCATAdsAddress, _commsAddress.ADSPort, slot);
                    break;
            }

            // A protocol with no case above leaves address null, and the method returns false
            // without sending anything.
            if (address != null)
            {
                var resp = _syncCommsTasks.GetRequestResponse(_protocol, address, req);
                if (resp.retVal == T_RESPONSE_STATUS.OK && resp.response is ECMPReadResponse readResp && readResp.ParameterValues.Count > 0)
                {
                    res = readResp.ParameterValues[0].Value;
                }

                value = res;
                return resp.retVal == T_RESPONSE_STATUS.OK;
            }
            else
            {
                value = res;
                return false;
            }
        }

        /// <summary>
        /// Registers a parameter for polling at the connected address; updates then come through
        /// DLUParameterValueUpdated.
        /// </summary>
        public bool AddParameterToLoop(int menu, int parameter)
        {
            var pid = new ParameterID(menu, parameter);
            return _dlu.AddParameter(_commsAddress, pid);
        }

        /// <summary>
        /// Returns null when the device does not provide connection settings.
        /// </summary>
        public ConnectionSettings GetDeviceConnectionSettings()
        {
            return (Device as IConnectionSettingsProvider)?.Settings;
        }

        /// <summary>
        /// Copies the original timeouts and sets the five file and reset timeouts to one value,
        /// 10000 by default, through a static call rather than per instance.
        /// </summary>
        public void SetTimeoutsForDownload(int timeout = 10000)
        {
            _downloadTimeouts = new CommunicationsTimeouts(_originalTimeouts) { FileCreateTimeout = timeout, FileReadTimeout = timeout, FileWriteTimeout = timeout, PostFileWriteDelay = timeout, PostResetDelay = timeout };

            ASynchronousCommsUser.SetTimeouts(_downloadTimeouts);
        }

        /// <summary>
        /// Puts back the timeouts captured in the constructor; the completion, failure and
        /// reset-absorption paths all call this.
        /// </summary>
        public void RestoreOriginalTimeouts()
        {
            ASynchronousCommsUser.SetTimeouts(_originalTimeouts);
        }

        public void SetStartTime()
        {
            _startTime = DateTime.Now;
        }

        /// <summary>
        /// Derivative flow: read and keep the current value of menu 11 parameter 46, send a flag
        /// write to clear the derivative, then start the file write. Completion writes the kept
        /// value back and resets the drive.
        /// </summary>
        public void TransferDerivativeImage()
        {
            _isDriveFirmware = false;
            _downloadFailed = false;
            _currentTry = 0;

            _startTime = DateTime.Now;
            GettingDefaultSettings?.Invoke(this, new EventArgs());
            // currently this is just to change the derivative number so the user doesn't lose their settings
            SynchronousReadParameter(00, 11, 46, out var value);
            _previouslyLoadedDefaults = value;

            ClearingDerivativeNumber?.Invoke(this, new EventArgs());
            // When this is written the derivative is automatically checked and deleted if it's different or not appropriate
            var req = new ECMPWriteRequest();
            // value is the same object now held in _previouslyLoadedDefaults, so this mutation is
            // why the completion handler resets DataType before writing it back. 0x62 is menu 98.
            value.BOOLEANData = true;
            value.DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE;
            var parmIdDps = new ParameterIDAndValueAndDPs(new ParameterID(0x62, 41), value, 0);
            req.Parameters.Add(parmIdDps);
            // Asynchronous write; the transfer starts straight after, without waiting for its
            // response.
            _acu.Write(_commsAddress, req);

            TransferringDerivativeImage?.Invoke(this, new EventArgs());
            // Set before TransferFile so that progress is forwarded and timeouts trigger retries
            // from the very first callback.
            _fileTransferInProgress = true;
            _fileTransferAwaitingReset = false;
            if (!TransferFile())
            {
                FileTransferFailed?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Option firmware that needs no reset before the transfer: clears the state and starts the
        /// write at once.
        /// </summary>
        public void TransferNonReset2OptionFirmware()
        {
            _downloadFailed = false;
            _isDriveFirmware = false;
            _startTime = DateTime.Now;
            _currentTry = 0;
            _fileTransferInProgress = true;
            _fileTransferAwaitingReset = false;

            if (!TransferFile())
            {
                FileTransferFailed?.Invoke(this, new EventArgs());
            }
        }
        /// <summary>
        /// Option firmware that needs a reset first: a power-options reset is sent asynchronously
        /// and followed by a 10 s wait before the write starts.
        /// </summary>
        public void TransferReset2OptionFirmware()
        {
            _downloadFailed = false;
            _isDriveFirmware = false;
            _startTime = DateTime.Now;
            _currentTry = 0;

            // This needs to start before the transfer, so emulated drives know when the client returns
            var resetReq = new ECMPResetRequest(ResetType.PowerOptionsValue);
            _acu.Reset(_commsAddress, resetReq);

            // Wait for the reset
            BlockingWaitDialog.Block(10000, SR.Waiting_for_drive);

            // Transfer the file
            _fileTransferInProgress = true;
            _fileTransferAwaitingReset = false;
            if (!TransferFile())
            {
                FileTransferFailed?.Invoke(this, new EventArgs());
            }
        }
        /// <summary>
        /// Helium path. Ethernet returns false before any reset, after setting _isDriveFirmware.
        /// Otherwise it returns true even if TransferFile fails, because that failure is reported
        /// through FileTransferFailed instead.
        /// </summary>
        public bool TransferHeliumDriveFirmware()
        {
            _downloadFailed = false;
            _isDriveFirmware = true;
            _startTime = DateTime.Now;

            // HELIUM_POWER_IMAGE resets with the Olympian power type; every other file type uses
            // the 503 power type.
            byte resetParam = FileType == FileHeaderKey.HELIUM_POWER_IMAGE ? (byte)ResetType.PowerOlympianValue : (byte)ResetType.Power503Value;

            if (GetDeviceConnectionSettings().Protocol == Protocol.Ethernet)
            {
                return false;
            }

            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Connection_TransferHeliumDriveFirmware_Preparing_drive, false));
            BlockingWaitDialog.Block(1000, SR.Connection_TransferHeliumDriveFirmware_Preparing_drive);

            IssueSyncReset(resetParam);
            // Running an empty action at Background priority lets queued dispatcher work of higher
            // priority run before the next wait.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));

            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Done, true));
            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Waiting_for_drive, false));
            BlockingWaitDialog.Block(3000, SR.Waiting_for_drive);

            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Done, true));
            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Connection_TransferHeliumDriveFirmware_Starting_firmware_transfer, true));

            _currentTry = 0;
            _fileTransferInProgress = true;
            _fileTransferAwaitingReset = false;

            if (!TransferFile())
            {
                FileTransferFailed?.Invoke(this, new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// Olympian Refresh path, the same as the Helium flow but keyed on
        /// OLYMPIAN_REFRESH_POWER_IMAGE for the reset type.
        /// </summary>
        public bool TransferOlympianRefreshDriveFirmware()
        {
            _downloadFailed = false;
            _isDriveFirmware = true;
            _startTime = DateTime.Now;

            byte resetParam = FileType == FileHeaderKey.OLYMPIAN_REFRESH_POWER_IMAGE ? (byte)ResetType.PowerOlympianValue : (byte)ResetType.Power503Value;

            if (GetDeviceConnectionSettings().Protocol == Protocol.Ethernet)
            {
                return false;
            }

            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Connection_TransferHeliumDriveFirmware_Preparing_drive, false));
            BlockingWaitDialog.Block(1000, SR.Connection_TransferHeliumDriveFirmware_Preparing_drive);

            IssueSyncReset(resetParam);
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));

            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Done, true));
            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Waiting_for_drive, false));
            BlockingWaitDialog.Block(3000, SR.Waiting_for_drive);
            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Done, true));
            NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Connection_TransferHeliumDriveFirmware_Starting_firmware_transfer, true));

            _currentTry = 0;
            _fileTransferInProgress = true;
            _fileTransferAwaitingReset = false;

            if (!TransferFile())
            {
                FileTransferFailed?.Invoke(this, new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// GT8 path. On Ethernet the option's DHCP must first be cleared, and a false from
        /// DisableDHCP aborts before any reset; after that comes a network/RTU reset, a 3 s wait
        /// and the transfer.
        /// </summary>
        public bool TransferGT8DriveFirmware(int connectedSlotNumber)
        {
            _downloadFailed = false;
            _isDriveFirmware = true;
            _startTime = DateTime.Now;

            if (GetDeviceConnectionSettings().Protocol == Protocol.Ethernet && !DisableDHCP(connectedSlotNumber))
            {
                return false;
            }

            // Reset drive, wait some time before next call
            BlockingWaitDialog.Block(2000, SR.Connection_DefaultDriveAndRestoreComms_Drive_reset_in_progress);
            IssueSyncReset((byte)ResetType.NetworkRtuValue);
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));

            BlockingWaitDialog.Block(3000, SR.Connection_TransferGT8DriveFirmware_Starting_firmware_transfer);

            _currentTry = 0;
            _fileTransferInProgress = true;
            _fileTransferAwaitingReset = false;

            if (!TransferFile())
            {
                FileTransferFailed?.Invoke(this, new EventArgs());
            }

            return true;
        }
        /// <summary>
        /// GT8 v2 path. DHCP clearing and the reset apply only to PRODUCT_FAMILY_GT8_ARM_IMAGE; any
        /// other type goes straight to the 3 s wait and the transfer.
        /// </summary>
        public bool TransferGT8v2DriveFirmware(int connectedSlotNumber)
        {
            _downloadFailed = false;
            _isDriveFirmware = true;
            _startTime = DateTime.Now;

            if (FileType == FileHeaderKey.PRODUCT_FAMILY_GT8_ARM_IMAGE)
            {
                if (GetDeviceConnectionSettings().Protocol == Protocol.Ethernet && !DisableDHCP(connectedSlotNumber))
                {
                    return false;
                }

                // Reset drive, wait some time before next call
                BlockingWaitDialog.Block(2000, SR.Connection_DefaultDriveAndRestoreComms_Drive_reset_in_progress);
                IssueSyncReset((byte)ResetType.NetworkRtuValue);
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            }

            BlockingWaitDialog.Block(3000, SR.Connection_TransferGT8DriveFirmware_Starting_firmware_transfer);

            _currentTry = 0;
            _fileTransferInProgress = true;
            _fileTransferAwaitingReset = false;
            _startTime = DateTime.Now;

            if (!TransferFile())
            {
                FileTransferFailed?.Invoke(this, new EventArgs());
            }

            return true;
        }
        /// <summary>
        /// Blocking reset to the given address, or to the connected one when none is given; every
        /// caller in this class ignores the result.
        /// </summary>
        private bool IssueSyncReset(int resetType, CommsAddress address = null)
        {
            var addressToUse = address ?? _commsAddress;
            var req = new ECMPResetRequest((ResetType)resetType);
            var resp = _syncCommsTasks.GetRequestResponse(_protocol, addressToUse, req);
            return resp.retVal == T_RESPONSE_STATUS.OK;
        }

        /// <summary>
        /// Olympian path. After a 1 s pause, LF and AD power images reset with the Olympian power
        /// type and everything else with the 503 power type, then 3 s pass before the transfer.
        /// </summary>
        public bool TransferOlympianDriveFirmware()
        {
            _downloadFailed = false;
            _isDriveFirmware = true;
            _startTime = DateTime.Now;

            Thread.Sleep(1000);
            // Reset the drive bootloader
            if (FileType == FileHeaderKey.AD_POWER_IMAGE || FileType == FileHeaderKey.LF_POWER_IMAGE)     //Power Image
            {
                IssueSyncReset((int)ResetType.PowerOlympianValue);
            }
            else
            {
                IssueSyncReset((int)ResetType.Power503Value);
            }

            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));

            // wait some time before next call
            BlockingWaitDialog.Block(3000, SR.Connection_TransferGT8DriveFirmware_Starting_firmware_transfer);

            _currentTry = 0;
            _fileTransferInProgress = true;
            _fileTransferAwaitingReset = false;

            if (!TransferFile())
            {
                FileTransferFailed?.Invoke(this, new EventArgs());
            }

            return true;
        }

        /// <summary>
        /// Sends the file through a separate FoE controller to the same path as FirmwarePath. The
        /// controller receives this object's handler lists as they stand now, so subscribers added
        /// later are not notified.
        /// </summary>
        public void TransferFileFoE()
        {
            FoETransfer transferController = new FoETransfer(_commsAddress, FileName, "/fw/app");
            transferController.FileTransferProgressChanged += FileTransferProgressChanged;
            transferController.FileTransferFailed += FileTransferFailed;
            transferController.FileTransferCompleted += FileTransferCompleted;

            _FoETransferTask = new Task(() => transferController.Start(), CancellationToken.None);
            // Scheduling on FromCurrentSynchronizationContext runs Start on the caller's context,
            // and it throws InvalidOperationException when the calling thread has no
            // synchronization context.
            _FoETransferTask.Start(TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Starts an asynchronous write of FileName to the path chosen by FileType. The return
        /// value only reflects whether the write started; progress, retries and the outcome come
        /// through the callbacks.
        /// </summary>
        public bool TransferFile()
        {
            string filePath;
            switch (FileType)
            {
                // Any drive firmware type that requires a warm reboot
                // Where the file transfer succeeds it means the new drive firmware is live
                case FileHeaderKey.ETHERNET_FF_APPLICATION_IMAGE:
                case FileHeaderKey.PRODUCT_FAMILY_GT8:
                case FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_BASE:
                case FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_STANDARD:
                case FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_PREMIUM:
                case FileHeaderKey.MCI_V1_APPLICATION_IMAGE:
                case FileHeaderKey.MCI_V2_APPLICATION_IMAGE:
                case FileHeaderKey.PROFIBUS_APPLICATION_IMAGE:
                case FileHeaderKey.DEVICENET_APPLICATION_IMAGE:
                case FileHeaderKey.CANOPEN_APPLICATION_IMAGE:
                case FileHeaderKey.IOPLUS_APPLICATION_IMAGE:
                case FileHeaderKey.IO24PLUS_APPLICATION_IMAGE:
                case FileHeaderKey.ETHERNET_APPLICATION_IMAGE:
                case FileHeaderKey.ETHERNET_V2_APPLICATION_IMAGE:
                case FileHeaderKey.ETHERCAT_APPLICATION_IMAGE:
                case FileHeaderKey.PROFINET_APPLICATION_IMAGE:
                case FileHeaderKey.PROFINET_V2_APPLICATION_IMAGE:
                case FileHeaderKey.PROFINET_SR_APPLICATION_IMAGE:
                case FileHeaderKey.UNI_ENCODER_APPLICATION_IMAGE:
                case FileHeaderKey.ENCODER_APPLICATION_IMAGE:
                case FileHeaderKey.PRODUCT_ALLIANCE_PREMIUM:
                case FileHeaderKey.INTERBUS_APPLICATION_IMAGE:
                case FileHeaderKey.POWERLINK_APPLICATION_IMAGE:
                case FileHeaderKey.HELIUM_USER_IMAGE:
                case FileHeaderKey.OLYMPIAN_REFRESH_USER_IMAGE:
                case FileHeaderKey.VARAN_APPLICATION_IMAGE:
                case FileHeaderKey.SAFETY_APPLICATION_IMAGE:
                case FileHeaderKey.BACNETIP_APPLICATION_IMAGE:
                case FileHeaderKey.IO_V2_APPLICATION_IMAGE:
                    filePath = FirmwarePath;
                    break;
                case FileHeaderKey.PRODUCT_FAMILY_GT8_ARM_IMAGE:
                    filePath = FirmwarePath_V2;
                    break;
                // Any drive firmware type that requires a hot reboot
                // Where the file transfer succeeds it means the new firmware has been trasnferred
                // but the output stage needs to be reset to make it the active firmware. This
                // generally means user data will exist with an incompatible output stage ID
                case FileHeaderKey.LF_POWER_IMAGE:
                case FileHeaderKey.AD_POWER_IMAGE:
                case FileHeaderKey.HELIUM_POWER_IMAGE:
                case FileHeaderKey.OLYMPIAN_REFRESH_POWER_IMAGE:
                    filePath = PowerFirmwarePath;
                    break;
                case FileHeaderKey.DERIVATIVE_IMAGE:
                case FileHeaderKey.PRODUCT_FAMILY_GT8_ARM_DERIVATIVE:
                    filePath = DerivativePath;
                    break;
                default:
                    // Returning here happens before the progress handler is attached, so nothing
                    // needs detaching for an unsupported type.
                    return false;
            }

            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(FileName))
            {
                // Start transferring the file
                _acu.FileTransferProgressChanged += ACUFileTransferProgressChanged;
                FileWriteDiskMessageRequest writeRequest;
                if (FileType == FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_BASE ||
                    FileType == FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_PREMIUM ||
                    FileType == FileHeaderKey.PRODUCT_FAMILY_OLYMPIAN_STANDARD ||
                    FileType == FileHeaderKey.PRODUCT_ALLIANCE_PREMIUM ||
                    FileType == FileHeaderKey.LF_POWER_IMAGE ||
                    FileType == FileHeaderKey.AD_POWER_IMAGE)
                {
                    // Special case for Olympian - the Composite file must not be chunked down the wire as the chunks are too big
                    _acu.MaxTransmitBufferSizeBytes = 302;
                    // The smaller transmit buffer set above stays on the shared _acu, so any later
                    // transfer through this instance also uses it.
                    writeRequest = new FileWriteDiskMessageRequest(FileName, filePath, FileWriteOptions.FileCreate);
                }
                else
                {
                    writeRequest = new FileWriteDiskMessageRequest(FileName, filePath);
                }

                // Only the status of starting the write is returned here.
                var status = _acu.FileWriteDisk(_commsAddress, writeRequest);

                // Blocks for 10 s after starting, whatever the status, before returning to the
                // caller.
                BlockingWaitDialog.Block(10000, SR.Connection_TransferFile_Waiting_for_transfer);

                return status == T_STATUS.STATUS_SUCCESS;
            }

            return false;
        }

        /// <summary>
        /// Sends a given file to an explicit target path without touching the transfer flags or
        /// waiting; progress is forwarded only if _fileTransferInProgress is already set.
        /// </summary>
        public bool TransferFile(string filePath, string transferFileName)
        {
            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(transferFileName))
            { 
                // Start transferring the file
                _acu.FileTransferProgressChanged += ACUFileTransferProgressChanged;
                FileWriteDiskMessageRequest writeRequest = new FileWriteDiskMessageRequest
                {
                    DiskFileName = transferFileName,
                    TargetFileName = filePath
                };
                              
                var status = _acu.FileWriteDisk(_commsAddress, writeRequest);

                return status == T_STATUS.STATUS_SUCCESS;
            }

            return false;
        }

        /// <summary>
        /// Stops both comms users; a later Connect calls Go on them again.
        /// </summary>
        public void Disconnect()
        {
            _acu.Stop();
            _dlu.Stop();

            IsConnected = false;
        }

        /// <summary>
        /// After a transfer, waits for option slots if the device has any, then for drive firmware
        /// applies a default-on-reset write and rewrites the existing model/hardware value to
        /// trigger defaults. It always raises DriveResetAndDefaultCompleted and returns true.
        /// </summary>
        public bool ResetDefaultAndResetDrive(bool isElevator, bool isOlympian, bool isGt8Arm)
        {
            // Classifier 513 is what the code calls the Alliance family; it changes which
            // parameters are written below.
            var isAllianceProductFamily = Device.Classifier.IsOneOf(513);

            // Cleared so that statuses from the resets below are reported normally again.
            _fileTransferAwaitingReset = false;

            // Not comms specific - discover option modules
            // If they attached an option module and transferred new firmware to it our global
            // list won't contain that option slot details so we need to refresh
            if (Device.Slots.Any())
            {
                NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Waiting_for_drive_option_slots, false));
                // Waits 10 s on Ethernet and 20 s on any other protocol.
                BlockingWaitDialog.Block(GetDeviceConnectionSettings().Protocol == Protocol.Ethernet ? 10000u : 20000u, SR.Waiting_for_drive_option_slots);
                NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Done, true));
            }

            if (_isDriveFirmware)
            {
                // Default on reset, the back-up defaults mechanism is different between elevator and non-elevator drives
                // Also reset default does not exist on products in the group GT8ArmProductFamilyGroup. This is because the model number is reset.
                ParameterValue pVal = null;
                // Elevator drives write 100 to menu 11 parameter 81; other drives write 100 to
                // menu 10 parameter 38, except Alliance and GT8 ARM, which write nothing and so
                // skip the wait below.
                if (isElevator)
                {
                    pVal = new ParameterValue {UINTData = 100, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16_TYPE};
                    SynchronousWriteParameter(0, 11, 81, pVal);
                }
                else if(!isAllianceProductFamily && !isGt8Arm)   //Only write for non ELD and non Alliance (older FW) 
                {
                    pVal = new ParameterValue { UINTData = 100, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16_TYPE };
                    SynchronousWriteParameter(0, 10, 38, pVal);
                }
                
                // Provide a progress notification if we performed some task (e.g. reset to default)
                if (pVal != null)
                {
                    NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Connection_DefaultDriveAndRestoreComms_Drive_reset_in_progress, false));
                    BlockingWaitDialog.Block(6000, SR.Connection_DefaultDriveAndRestoreComms_Drive_reset_in_progress);
                    NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Done, true));
                }

                // After default the language parameter must be restored to its original value
                // firstly because any non-english language variables will fall back to english which is an undesired result
                // also because the check on input means you can't write english to language even if you want to and that's undesired
                // Also if you write the hardware ID parameter this will implicitly cause the DPRAM to be loaded again and defaults 
                // set accordingly.
                if (isAllianceProductFamily)
                {
                    // The Alliance family writes the device's region value, as a ushort, to menu 4
                    // parameter 1 instead of rewriting the hardware id.
                    var model = new ParameterValue((ushort)Device.Region.Value);
                    SynchronousWriteParameter(0, 4, 1, model);
                }
                else
                {
                    // To start the back-up defaults set "model number" to the value it's already set to - tricky
                    SynchronousReadParameter(0, 11, isElevator ? 77 : 46, out var hwidParm);
                    // Example: a read of 1233 or 1244 is written to menu 11 parameter 0 as 1234 or
                    // 1245; any other value, such as 1300, is written unchanged.
                    var hwid = hwidParm.INTData;
                    if (hwid == 1233 || hwid == 1244)
                    {
                        hwid++; // Just change it if it's already the value (bit of a hack but we don't know what the hwid will be)
                    }
                    pVal = new ParameterValue { UINTData = (uint)hwid, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16_TYPE };
                    SynchronousWriteParameter(0, 11, 0, pVal);
                }
               
                NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Connection_DefaultDriveAndRestoreComms_Setting_drive_defaults, false));
                BlockingWaitDialog.Block(4000, SR.Connection_DefaultDriveAndRestoreComms_Setting_drive_defaults);
                NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Done, true));

                // For non-Alliance drives the same default-on-reset write is repeated after the
                // hardware-id write, followed by a 4 s wait.
                if (!isAllianceProductFamily)  // HACK - On some drives, defaults done because of setting language resets the model number. Don't want this for SSE-17 items.
                {
                    if (isElevator)
                    {
                        pVal = new ParameterValue { UINTData = 100, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16_TYPE };
                        SynchronousWriteParameter(0, 11, 81, pVal);
                    }
                    else
                    {
                        pVal = new ParameterValue { UINTData = 100, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16_TYPE };
                        SynchronousWriteParameter(0, 10, 38, pVal);
                    }

                    NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Waiting_for_drive, false));
                    BlockingWaitDialog.Block(4000, SR.Waiting_for_drive);
                    NotifyProgress?.Invoke(this, new NotifyProgressArgs(SR.Done, true));
                }
            }

            DriveResetAndDefaultCompleted?.Invoke(this, new EventArgs());

            return true;
        }

        /// <summary>
        /// Lazy iterator over the device's slots, yielding only slots that contain a device; it
        /// yields nothing when Device is null.
        /// </summary>
        public IEnumerable<ISlot> DiscoverOptionModules()
        { 
            if (Device == null)
            { 
                yield break;
            }
            foreach (var accessorSlot in Device.Slots)
            {
                if (accessorSlot.Device != null)
                {
                    yield return accessorSlot;
                }
            }
        }

        #region Private methods
        private const int NoSlotNumber = 0;

        /// <summary>
        /// String-slot form that forwards to the parsing overload below.
        /// </summary>
        private bool DoConnect(ConnectionSettings settings, string selectedSlot = "0")
        {
            return Connect(settings, selectedSlot);
        }

        /// <summary>
        /// A slot string that fails to parse gives 0 (NoSlotNumber), so for example "abc" connects
        /// to the base address.
        /// </summary>
        private bool Connect(ConnectionSettings settings, string selectedSlotString)
        {
            int.TryParse(selectedSlotString, out var selectedSlot);
            return Connect(settings, selectedSlot);
        }
        /// <summary>
        /// Starts both comms users on a protocol built from the settings and sets _commsAddress.
        /// IsConnected and the return value come from the last start status, which is the data
        /// loop's on every path that reaches the end.
        /// </summary>
        private bool Connect(ConnectionSettings settings, int selectedSlot = NoSlotNumber)
        {
            var status = T_STATUS.FAILED;
            // Cleared first so that any early return leaves the instance marked as disconnected.
            IsConnected = false;

            if (settings == null)
            {
                return false;
            }
            Logger.Info($"Attempting Connect({settings.Address}, {settings.Protocol}, {settings.ComPort}, {selectedSlot})");
     
            switch (settings.Protocol)
            {
                case Protocol.Rtu:
                    {

                        // Only 115200, 19200, 38400 and 57600 map to their own enum values; any
                        // other rate, such as 9600, connects at 19200.
                        BaudRate.T_BAUD_RATE rtuBaudRate = BaudRate.T_BAUD_RATE.BAUD_19200;

                        if (settings.BaudRate == 115200)
                        {
                            rtuBaudRate = BaudRate.T_BAUD_RATE.BAUD_115200;
                        }
                        else if (settings.BaudRate == 19200)
                        {
                            rtuBaudRate = BaudRate.T_BAUD_RATE.BAUD_19200;
                        }
                        else if (settings.BaudRate == 38400)
                        {
                            rtuBaudRate = BaudRate.T_BAUD_RATE.BAUD_38400;
                        }
                        else if (settings.BaudRate == 57600)
                        {
                            rtuBaudRate = BaudRate.T_BAUD_RATE.BAUD_57600;
                        }
                        
                        _protocol = CommsProtocol.RTUProtocol(settings.ComPort, rtuBaudRate);
                        
                        status = _acu.Go(_protocol);
                        if (status != T_STATUS.STATUS_SUCCESS)
                        {
                            return false;
                        }
                        // The data loop status is not checked here, but it becomes the final
                        // status, so a data loop that fails to start makes Connect return false
                        // after _commsAddress has already been set.
                        status = _dlu.Go(_protocol);

                        // An address that fails to parse gives node 0.
                        int.TryParse(settings.Address.PrimaryAddress, out var address);
                        _commsAddress = selectedSlot == NoSlotNumber
                                            ? CommsAddress.CreateRTUAddress(address)
                                            : CommsAddress.CreateRTUAddressWithOption(address, selectedSlot);
                        break;
                    }
                case Protocol.Ethernet:
                    {
                        _protocol = CommsProtocol.EthernetProtocol();
                        status = _acu.Go(_protocol);
                        if (status != T_STATUS.STATUS_SUCCESS)
                        {
                            return false;
                        }

                        status = _dlu.Go(_protocol);

                        // The Ethernet address depends on FileType. GT8 types use slot 0;
                        // ETHERNET_FF uses the first Ethernet slot on the device, or 0 when there
                        // is none; option images use selectedSlot; anything else omits the slot.
                        switch(FileType)
                        {
                            case FileHeaderKey.PRODUCT_FAMILY_GT8:
                            case FileHeaderKey.PRODUCT_FAMILY_GT8_ARM_IMAGE:
                            case FileHeaderKey.PRODUCT_FAMILY_GT8_ARM_DERIVATIVE:
                                _commsAddress = CommsAddress.CreateIPAddressWithOption(settings.Address.IPAddressAndPort, NoSlotNumber);
                                break;
                            case FileHeaderKey.ETHERNET_FF_APPLICATION_IMAGE:
                                var slots = Device.Slots.Where(x => x.SlotType == SlotType.Ethernet);
                                _commsAddress = CommsAddress.CreateIPAddressWithOption(settings.Address.IPAddressAndPort, slots.FirstOrDefault()?.Number ?? 0);
                                break;
                            case FileHeaderKey.MCI_V1_APPLICATION_IMAGE:
                            case FileHeaderKey.MCI_V2_APPLICATION_IMAGE:
                            case FileHeaderKey.PROFIBUS_APPLICATION_IMAGE:
                            case FileHeaderKey.DEVICENET_APPLICATION_IMAGE:
                            case FileHeaderKey.CANOPEN_APPLICATION_IMAGE:
                            case FileHeaderKey.IOPLUS_APPLICATION_IMAGE:
                            case FileHeaderKey.IO24PLUS_APPLICATION_IMAGE:
                            case FileHeaderKey.ETHERNET_APPLICATION_IMAGE:
                            case FileHeaderKey.ETHERNET_V2_APPLICATION_IMAGE:
                            case FileHeaderKey.ETHERCAT_APPLICATION_IMAGE:
                            case FileHeaderKey.PROFINET_APPLICATION_IMAGE:
                            case FileHeaderKey.PROFINET_V2_APPLICATION_IMAGE:
                            case FileHeaderKey.PROFINET_SR_APPLICATION_IMAGE:
                            case FileHeaderKey.UNI_ENCODER_APPLICATION_IMAGE:
                            case FileHeaderKey.ENCODER_APPLICATION_IMAGE:
                            case FileHeaderKey.INTERBUS_APPLICATION_IMAGE:
                            case FileHeaderKey.POWERLINK_APPLICATION_IMAGE:
                            case FileHeaderKey.VARAN_APPLICATION_IMAGE:
                            case FileHeaderKey.SAFETY_APPLICATION_IMAGE:
                            case FileHeaderKey.BACNETIP_APPLICATION_IMAGE:
                            case FileHeaderKey.IO_V2_APPLICATION_IMAGE:
                                _commsAddress = CommsAddress.CreateIPAddressWithOption(settings.Address.IPAddressAndPort, selectedSlot);
                                break;
                            default:
                                _commsAddress = CommsAddress.CreateIPAddressWithOption(settings.Address.IPAddressAndPort);
                                break;
                        }

                        break;
                    }
                case Protocol.BluetoothLE:
                    {
                        _protocol = CommsProtocol.BluetoothLEProtocol();
                        _commsAddress = CommsAddress.CreateBluetoothAddress(settings.Address.PrimaryAddress, selectedSlot);

                        status = _acu.Go(_protocol);
                        if (status != T_STATUS.STATUS_SUCCESS)
                        {
                            return false;
                        }

                        status = _dlu.Go(_protocol);
                        if (status != T_STATUS.STATUS_SUCCESS)
                        {
                            return false;
                        }
                        break;
                    }
                case Protocol.TwinCATADS:
                    {
                        _protocol = CommsProtocol.CustomProtocol(AdsProtocolEngine.StaticProtocolIdentifier);
                        _commsAddress = CommsAddress.CreateTwinCATADSAddress(settings.Address.TwinCATAdsAddress, settings.Address.ADSPort, selectedSlot);

                        // The ADS engine exists only for the duration of the two Go calls and is
                        // disposed when the block exits, including on the early returns.
                        using (new AdsProtocolEngine())
                        {
                            status = _acu.Go(_protocol);
                            if (status != T_STATUS.STATUS_SUCCESS)
                            {
                                return false;
                            }

                            status = _dlu.Go(_protocol);
                            if (status != T_STATUS.STATUS_SUCCESS)
                            {
                                return false;
                            }
                        }
                        break;
                    }
            }

            IsConnected = status == T_STATUS.STATUS_SUCCESS;
            return IsConnected;
        }


        /// <summary>
        /// Returns true at once for slot 0 or for a slot whose device does not match the listed
        /// classifiers. For a match, it writes 0 to menu 2 parameter 5 on that slot while that
        /// parameter reads back as 1, and returns whether it left the loop through the cleared
        /// branch.
        /// </summary>
        private bool DisableDHCP(int connectedSlotNumber)
        {
            var ret = true;
            if (connectedSlotNumber > 0)
            {
                var isGt8 = false;
                var optionDevice = Device.Slot(connectedSlotNumber)?.Device;
                if (optionDevice != null)
                {
                    isGt8 = optionDevice.Classifier.IsOneOf(65966, 65973, 65969, 65848, 65851, 65846, 65849);
                }
                if (isGt8)
                {
                    // The loop breaks when the Seconds part of the elapsed time exceeds 10, which
                    // leaves dhcpCleared false.
                    DateTime testStartTime = DateTime.Now;
                    bool dhcpCleared = false;
                    var dhcpVal = new ParameterValue { UINTData = 0, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT16_TYPE };

                    SynchronousReadParameter(connectedSlotNumber, 2, 5, out var readVal);
                    var sb = new StringBuilder();
                    sb.AppendFormat("DHCP value: {0}", readVal.UINTData);
                    Logger.Trace(sb.ToString());
                    do
                    {
                        Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                        TimeSpan programmingTime = DateTime.Now.Subtract(testStartTime);
                        if (programmingTime.Seconds > 10)
                        {
                            break; //Break out of loop if we have been waiting for more than 10 seconds
                        }
                        // Any value other than 1 counts as cleared, including the default value
                        // left by a failed read.
                        if (readVal.UINTData == 1)
                        {
                            SynchronousWriteParameter(connectedSlotNumber, 2, 5, dhcpVal);
                            SynchronousReadParameter(connectedSlotNumber, 2, 5, out readVal);
                            sb.Clear();
                            sb.AppendFormat("DHCP value: {0}", readVal.UINTData);
                            Logger.Trace(sb.ToString());
                        }
                        else
                        {
                            dhcpCleared = true;
                        }
                    } while (!dhcpCleared);
                    if (dhcpCleared)
                    {
                        TimeSpan programmingTime = DateTime.Now.Subtract(testStartTime);
                        Logger.Trace("Time taken to clear DHCP: " + programmingTime.TotalSeconds + " seconds");
                        ret = true;
                    }
                    else
                    {
                        Logger.Warn("Failed to disable DHCP");
                        ret = false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Reconnects using the snapshot from SetOriginalDeviceConnectionSettings. It throws on a
        /// null Device, a non-numeric slot, an unknown protocol, or ResumeCommunicationsException
        /// when every attempt fails, and returns true otherwise.
        /// </summary>
        public bool RestoreCommsAndReconnect(string selectedSlot = "0")
        {
            if (Device == null)
            {
                throw new ArgumentNullException("Device is null. Cannot get connection settings");
            }

            if (!int.TryParse(selectedSlot, out var slotInt))
            {
                throw new ArgumentException("selectedSlot invalid value of '" + selectedSlot);
            }

            bool isOk;
            switch (OriginalDeviceConnectionSettings.Protocol)
            {
                case Protocol.Rtu:
                    isOk = RestoreRTUSettings();
                    break;
                case Protocol.Ethernet:
                    isOk = RestoreEthernetSettings();
                    break;
                case Protocol.BluetoothLE:
                    isOk = RestoreBluetoothSettings();
                    break;
                case Protocol.TwinCATADS:
                    isOk = RestoreTwinCATADSSettings();
                    break;
                default:
                    throw new NotSupportedException("Unknown settings protocol");
            }

            if (isOk)
            {
                return true;
            }
            throw new ResumeCommunicationsException();

            // Restore.  Also note if the new drive has a communications type stored (e.g. MODBUS vs Coms) it won't be reset to the correct settings for the original device.
            // E.g. the user updates the Serial port.
            // The new drive could be anything but is by default Comms with settings 19200,8,N,1 but reset defaults will put it onto modbus - therefore this needs to be dynamic
            // Strangely enough when the drive is actually coming off comms the drive hasn't changed so the comms protocol hasn't changed back.
            bool RestoreRTUSettings()
            {
                // Tries three RTU configurations in turn, each confirmed by an identify request:
                // the original settings, node 1 at 115200, then node 1 at the rate from the
                // drive's baud parameter default. A match other than the original writes the
                // original comms settings back to the drive.
                const int baudRate115200 = 115200;
                // Firstly start up the original communications settings
                if (Connect(OriginalDeviceConnectionSettings, slotInt)) // We know it worked before there's no point error checking
                {
                    if (VerifyCommunications(OriginalDeviceConnectionSettings, slotInt))
                    {
                        return true;
                    }
                }

                // First try The drive being on Coms instead of Modbus on its current port (even if it was Modbus on this port the drive it'll be overridden)
                var numericSettings = new ConnectionSettings(OriginalDeviceConnectionSettings, null) { Address = CommsAddress.CreateRTUAddress(1, slotInt, OriginalDeviceConnectionSettings.ComPort), BaudRate = baudRate115200 };
                if (Connect(numericSettings, slotInt))
                {
                    if (VerifyCommunications(numericSettings, slotInt))
                    {
                        // Fix it so it's back on modbus.
                        if (numericSettings.Address != OriginalDeviceConnectionSettings.Address || numericSettings.BaudRate != OriginalDeviceConnectionSettings.BaudRate)
                        {
                            // Connected only through the fallback, so the drive's address and baud
                            // parameters are rewritten to the original values and the connection
                            // is reopened with them.
                            return RestoreOriginalRtuCommsSettings(slotInt);
                        }
                        return true;
                    }
                }

                {
                    GetBaudRateParameter(out var baudRateMenuNum, out var baudRateParamNum);
                    var parameter = Device.Parameter(baudRateMenuNum, baudRateParamNum);
                    // Example: a parameter default of 6 gives 19200; a missing parameter passes
                    // null, which also gives 19200.
                    var parameterBaud = GetRTUBaudRateCommsValueFromParam(parameter?.Default.AsInt);
                    numericSettings = new ConnectionSettings(OriginalDeviceConnectionSettings, null)
                    {
                        Address = CommsAddress.CreateRTUAddress(1, slotInt, OriginalDeviceConnectionSettings.ComPort), BaudRate = parameterBaud
                    };
                    if (Connect(numericSettings, slotInt))
                    {
                        if (VerifyCommunications(numericSettings, slotInt))
                        {
                            // Fix it so it's back on modbus.
                            if (numericSettings.Address != OriginalDeviceConnectionSettings.Address || numericSettings.BaudRate != OriginalDeviceConnectionSettings.BaudRate)
                            {
                                return RestoreOriginalRtuCommsSettings(slotInt);
                            }
                            return true;
                        }
                    }
                }
                return false;
            }

            // Helium is checked first (menu 4 parameter 5), then elevator (menu 12 parameter 3);
            // all other drives use menu 11 parameter 25.
            void GetBaudRateParameter(out int menu, out int param)
            {
                if (DeviceUtilities.IsHelium(Device))
                {
                    menu = 4;
                    param = 5;
                    return;
                }
                if (DeviceUtilities.IsElevator(Device))
                {
                    menu = 12;
                    param = 3;
                    return;
                }
                menu = 11;
                param = 25;
            }

            // Ethernet, Bluetooth and ADS get one reconnect attempt each, with no verification
            // request and no fallback settings.
            bool RestoreEthernetSettings()
            {
                // Firstly start up the original communications settings
                return Connect(OriginalDeviceConnectionSettings, slotInt);
            }

            bool RestoreBluetoothSettings()
            {
                // Firstly start up the original communications settings
                return Connect(OriginalDeviceConnectionSettings, slotInt);
            }

            bool RestoreTwinCATADSSettings()
            {
                return Connect(OriginalDeviceConnectionSettings, slotInt);
            }
        }

        /// <summary>
        /// Send a simple read parameter request and wait if the drive has responded with a read response
        /// If it has responded we know we have comms even if the read failed (assume so)
        /// </summary>
        /// <returns></returns>
        private bool VerifyCommunications(ConnectionSettings connectionSettings, int selectedSlot)
        {
            // The address is built from _commsAddress set by the preceding Connect, not from
            // connectionSettings; only RTU settings reach this method in this file, and any other
            // protocol would get an IP-form address.
            var req = new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.IDENTIFY_ATTRIBUTE_TYPE);
            var address = (connectionSettings.Protocol == Protocol.Rtu)
                          ? CommsAddress.CreateRTUAddressWithOption(_commsAddress.PrimaryAddressAsInteger, selectedSlot)
                          : CommsAddress.CreateIPAddressWithOption(_commsAddress.IpAddress, selectedSlot);
            var resp = _syncCommsTasks.GetRequestResponse(_protocol, address, req);

            return resp.retVal == T_RESPONSE_STATUS.OK;
        }

        /// <summary>
        /// Writes the original node address, serial mode 0 where present, baud index and opto
        /// enable into the drive's own parameters, then disconnects, waits 2 s and reconnects with
        /// the original settings. Write failures are logged and do not stop the sequence.
        /// </summary>
        private bool RestoreOriginalRtuCommsSettings(int selectedSlot)
        {
            var pcSettings = OriginalDeviceConnectionSettings;
            // Example: original settings of node 5 at 57600 give writes of 5 for the address and 8
            // for the baud index.
            var baudRateParameterValue = GetRTUBaudRateParameterValueFromComms(pcSettings);
            // Helium is tested before Olympian Refresh and elevator, so a device that matches more
            // than one gets the first matching parameter set.
            if (DeviceUtilities.IsHelium(Device))
            {
                var value = new ParameterValue { UINTData = (uint)pcSettings.Address.PrimaryAddressAsInteger, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 4, 3, value))
                {
                    Logger.Warn("Unable to set project node address");
                }

                value = new ParameterValue { UINTData = 0, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 4, 4, value))
                {
                    Logger.Warn("Unable to set project serial mode");
                }

                value = new ParameterValue { UINTData = baudRateParameterValue, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 4, 5, value))
                {
                    Logger.Warn("Unable to set project baud rate");
                }
            }
            else if (DeviceUtilities.IsOlympianRefresh(Device))
            {
                var value = new ParameterValue { UINTData = (uint)pcSettings.Address.PrimaryAddressAsInteger, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 11, 23, value))
                {
                    Logger.Warn("Unable to set project node address");
                }

                value = new ParameterValue { UINTData = 0, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 11, 24, value))
                {
                    Logger.Warn("Unable to set project serial mode");
                }

                value = new ParameterValue { UINTData = baudRateParameterValue, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 11, 25, value))
                {
                    Logger.Warn("Unable to set project baud rate");
                }
            }
            else if (DeviceUtilities.IsElevator(Device))
            {
                var value = new ParameterValue { UINTData = (uint)pcSettings.Address.PrimaryAddressAsInteger, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 12, 1, value))
                {
                    Logger.Warn("Unable to set project node address");
                }
                // Elevator drives also get the same node address written to menu 12 parameter 7.
                if (!SynchronousWriteParameter(0, 12, 7, value))
                {
                    Logger.Warn("Unable to set keypad node address");
                }

                value = new ParameterValue { UINTData = baudRateParameterValue, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 12, 3, value))
                {
                    Logger.Warn("Unable to set project baud rate");
                }

                value = new ParameterValue { BOOLEANData = true, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE };
                // The result of the opto write is not checked, unlike the writes before it.
                SynchronousWriteParameter(0, 12, 6, value); // Opto on
            }
            else
            {
                var value = new ParameterValue { UINTData = (uint)pcSettings.Address.PrimaryAddressAsInteger, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 11, 23, value))
                {
                    Logger.Warn("Unable to set project node address");
                }
                // Other drives also get the node address written to menu 11 parameter 90.
                if (!SynchronousWriteParameter(0, 11, 90, value))
                {
                    Logger.Warn("Unable to set keypad node address");
                }

                value = new ParameterValue { UINTData = baudRateParameterValue, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.UINT8_TYPE };
                if (!SynchronousWriteParameter(0, 11, 25, value))
                {
                    Logger.Warn("Unable to set project baud rate");
                }

                value = new ParameterValue { BOOLEANData = true, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.BOOLEAN_TYPE };
                SynchronousWriteParameter(0, 11, 20, value); // Opto on
            }

            // Stopping both users and pausing 2 s gives the drive time to apply the new comms
            // settings before the reconnect.
            Disconnect();
            Thread.Sleep(2000);

            return Connect(pcSettings, selectedSlot);
        }

        #endregion
    }
}
