/*
 * Writes an FPGA firmware image to an online Powerlink or Varan drive. OnExecute picks the
 * expected header key and version parameter from the product classifier and asks the user for an
 * image. It then validates the file header with CheckFileType, runs the Powerlink hardware and
 * firmware compatibility rules, and confirms the current and new versions with the user before
 * starting the file write. The connection and progress window are kept in fields so the transfer
 * event handlers can update the window and unsubscribe when the transfer ends.
 */
using System;
using System.Windows;
using System.ComponentModel.Composition;
using System.IO;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Services.Devices;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Services.TransferManager.UI.Views;
using FenveZa.Common.Utils;
using FenveZa.Transfers;
using FenveZa.Utils;

namespace FenveZa.Services.TransferManager.UI.Commands
{
    [ExportCommand]
    public sealed class DeployFPGAFirmwareCommand : DeviceControlCommand
    {
        #region Imports/Exports

        /// <summary>
        /// Supplied by MEF composition; shows the open dialog for FPGA images in OnExecute.
        /// </summary>
        [Import]
        private ITransferFileOpener _transferFileOpener;
        #endregion

        #region Fields

        /// <summary>
        /// Compared in CheckFileType against raw big-endian words read from the image; the
        /// Powerlink alternate key is tried as a fallback and also distinguishes the isPcb cases in
        /// SiPowerLinkCompatibilityCheck.
        /// </summary>
        private const int OptionHeaderKey = 0x12340400;
        private const int PowerlinkFPGAHeaderKey = 0x0c000004;
        private const int PowerlinkFPGAHeaderKeyAlt = 0x0c800004;
        private const int VaranFPGAHeaderKey = 0x0f010004;
        /// <summary>
        /// Product numbers passed to Products.IsOneOf against the device classifier to decide which
        /// drive family the command serves.
        /// </summary>
        private const int PowerlinkDriveProducts = 65972;
        private const int VaranDriveProducts = 65974;
        private const string FilePath = "/fw/fpga";
        private const string SetupMenu = "SETUP";
        private const string PowerlinkFPGAFwParameter = "FpgaSwVersion";
        private const string VaranFPGAFwParameter = "FpgaVersion";
        /// <summary>
        /// Written on each execution and read by the transfer event handlers; a new execution
        /// overwrites them.
        /// </summary>
        private ProgressWindow progress;
        private IConnection connection;
        /// <summary>
        /// Setup-menu parameter numbers that SiPowerLinkCompatibilityCheck reads for the host
        /// firmware version and the hardware version.
        /// </summary>
        const int FirmwareVersionParNumber = 2;
        const int HardwareVersionParNumber = 3;

        #endregion

        #region Constructor

        public DeployFPGAFirmwareCommand()
            : base(SR.DeployFPGACommandText, "DeployFPGAFirmwareCommand", typeof(DeviceControlCommand), SR.DeployFPGACommandTooltip)
        {
            this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DeployUserProgramCommand.png");
        }

        #endregion

        #region Properties

        public override int SortIndex { get { return 1101; } }

        /// <summary>
        /// Offered only for devices whose classifier matches one of the two drive product numbers.
        /// </summary>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            IDevice deviceOrOption = DeviceControlCommand.GetDriveOrOption(commandContext.Parameter);
            return deviceOrOption != null &&
                (Products.IsOneOf(deviceOrOption.Classifier, PowerlinkDriveProducts) ||
                Products.IsOneOf(deviceOrOption.Classifier, VaranDriveProducts));
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            IDevice deviceOrOption = DeviceControlCommand.GetDriveOrOption(commandContext.Parameter);
            if (deviceOrOption != null && deviceOrOption.OnlineState == OnlineState.Online)
            {
                return true;
            }
            return false;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            TransferType fileType = TransferType.FPGAFirmware;
            IDevice deviceOrOption = DeviceControlCommand.GetDriveOrOption(commandContext.Parameter);

            if (deviceOrOption == null)
                return;

            bool isPowerlinkDrive = false;
            bool isVaranDrive = false;
            int expectedFpgaFileKeyValue = 0;
            int backwardsCompatibleFpgaFileKeyValue = 0;
            string fpgaParameter = "";

            // If a classifier matches both product numbers, the Powerlink block runs last and its
            // key, parameter and flag win; Varan drives get no fallback key.
            if (Products.IsOneOf(deviceOrOption.Classifier, VaranDriveProducts))
            {
                expectedFpgaFileKeyValue = VaranFPGAHeaderKey;
                fpgaParameter = VaranFPGAFwParameter;
                isVaranDrive = true;
            }
            
            if (Products.IsOneOf(deviceOrOption.Classifier, PowerlinkDriveProducts))
            {
                expectedFpgaFileKeyValue = PowerlinkFPGAHeaderKey;
                backwardsCompatibleFpgaFileKeyValue = PowerlinkFPGAHeaderKeyAlt;
                fpgaParameter = PowerlinkFPGAFwParameter;
                isPowerlinkDrive = true;
            }

            // A null or empty result means the user cancelled or the chosen file no longer
            // existed, and both are reported as no file selected.
            string fileToSend = _transferFileOpener.GetUserSelectedFile(fileType);

            if (string.IsNullOrEmpty(fileToSend))
            {
                MessageDialog.Warning(SR.NoFileSelected, SR.DeployFPGACommandText);
                return;
            }

            //check file type using keyword and option card version
            var fileFpgaVersion = CheckFileType(fileToSend, expectedFpgaFileKeyValue);
            // Varan images must match the primary key, while Powerlink images get a second try
            // with the alternate key before being rejected.
            if (fileFpgaVersion == null && isVaranDrive)
            {
                MessageDialog.Warning(SR.InvalidFPGAFile, SR.DeployFPGACommandText);
                return;
            }
            else if (fileFpgaVersion == null && isPowerlinkDrive)
            {
                //check backwards compatible header keyword
                fileFpgaVersion = CheckFileType(fileToSend, backwardsCompatibleFpgaFileKeyValue);
                if (fileFpgaVersion == null)
                {
                    MessageDialog.Warning(SR.InvalidFPGAFile, SR.DeployFPGACommandText);
                    return;
                }
            }

            //Compatibility checks for PL option card
            if (isPowerlinkDrive && !SiPowerLinkCompatibilityCheck(deviceOrOption, fileFpgaVersion, fileToSend))
            {
                MessageDialog.Warning(SR.IncompatibleFPGAFile, SR.DeployFPGACommandText);
                return;
            }

            // The current version is read by name from the device's SETUP menu and refreshed with
            // GetValue before its value is used.
            IParameter firmwareParam = deviceOrOption.Menu(SetupMenu).Parameter(fpgaParameter);
            firmwareParam.GetValue();
            // The integer is treated as eight decimal digits, two per version part; for example
            // 1020304 pads to 01020304 and becomes version 1.2.3.4.
            string paramVal = firmwareParam.Value.AsInt.ToString().PadLeft(8, '0');
            Version currentFpgaVersion = new Version(Convert.ToByte(paramVal.Substring(0, 2)),
            Convert.ToByte(paramVal.Substring(2, 2)),
            Convert.ToByte(paramVal.Substring(4, 2)),
            Convert.ToByte(paramVal.Substring(6, 2)));

            // Answering No stops the deployment; Yes is the default button.
            if (MessageDialog.YesNo(string.Format(SR.DeployFPGAConfirmMessage, currentFpgaVersion, fileFpgaVersion),
            SR.DeployFPGACommandText, MessageBoxResult.Yes) == MessageBoxResult.No)
                return;

            // Without a connection value provider nothing is written and no message is shown.
            IConnection conn = deviceOrOption.ValueProvider as IConnection;

            if (conn != null)
            {
                connection = conn;

                progress = new ProgressWindow();

                // Handlers are attached before WriteFile starts so that progress and completion
                // events reach the window; ShowDialog then blocks this method until the user
                // closes the progress window.
                connection.FileOperations.FileTransferComplete += FileOperations_FileTransferComplete;
                connection.FileOperations.FileTransferProgressChanged += FileOperations_FileProgressChange;
                connection.FileOperations.WriteFile(fileToSend, FilePath, FileReadWriteOptions.Default);
                progress.ShowDialog();
            }
        }

        /// <summary>
        /// Detaches both handlers so a later deployment cannot update an old window, switches the
        /// window to its completed state and maps the status to a message: timeout and checksum
        /// errors get their own text and every other failure gets a generic one.
        /// </summary>
        private void FileOperations_FileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            connection.FileOperations.FileTransferComplete -= FileOperations_FileTransferComplete;
            connection.FileOperations.FileTransferProgressChanged -= FileOperations_FileProgressChange;
            progress.CopyVisible = false;
            progress.CompleteVisible = true;

            if (e.Ok)
            {
                progress.InfoText = SR.FPGAUpdateSuccess;

                return;
            }

            switch (e.FileStatus)
            {
                case FileStatus.TransferTimeOut:
                    progress.InfoText = SR.FPGATimeout;
                    break;
                case FileStatus.TransferCheckSumError:
                    progress.InfoText = SR.FPGACRCError;
                    break;
                default:
                    progress.InfoText = SR.FPGAUpdateUnsuccessful;
                    break;
            }
        }

        private void FileOperations_FileProgressChange(object sender, TransferProgressEventArgs e)
        {
            progress.Progress = e.Progress;
        }
        #endregion

        /// <summary>
        /// Check the fpga file type (Powerlink/Varan) by comparing the header info with the drive type
        /// </summary>
        private static SemanticVersion CheckFileType(string fileName, int fpgaFileKey)
        {
            // Returns the version stored in the header when the file matches, otherwise null;
            // paths with invalid characters and files that do not exist also return null instead
            // of throwing.
            string path = fileName.ToLower();
            // checking valid file path
            char[] invalidPathChars = Path.GetInvalidPathChars();
            if (path.IndexOfAny(invalidPathChars) != -1)
                return null;

            if (File.Exists(path))
            {
                BinaryReader reader = new BinaryReader(File.OpenRead(path));
                try
                {
                    byte[] buffer = reader.ReadBytes(4);

                    // The first four bytes are combined big-endian with the fourth byte left out,
                    // so only the top three bytes must match OptionHeaderKey, whose low byte is
                    // zero; a file shorter than four bytes fails the length test.
                    if (buffer.Length == 4 && ((buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8)) == OptionHeaderKey)
                    {
                        reader.ReadBytes(8); //skipping firmware version
                        // After the eight skipped bytes, bytes 12 to 15 must equal fpgaFileKey in
                        // full, read big-endian.
                        buffer = reader.ReadBytes(4);

                        if (buffer.Length == 4 && ((buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3]) == fpgaFileKey)
                        {
                            //Yes - This is a compatible FPGA file.
                            //Return back FPGA firmware version
                            buffer = reader.ReadBytes(4);
                            // Bytes 16 to 19 hold the image version, one byte per part; if the
                            // file ends early the missing parts stay zero, so two remaining bytes
                            // 2 and 1 give 2.1.0.0.
                            byte value0 = 0;
                            byte value1 = 0;
                            byte value2 = 0;
                            byte value3 = 0;

                            if (buffer.Length > 0)
                                value0 = buffer[0];
                            if (buffer.Length > 1)
                                value1 = buffer[1];
                            if (buffer.Length > 2)
                                value2 = buffer[2];
                            if (buffer.Length > 3)
                                value3 = buffer[3];

                            return new SemanticVersion(value0, value1, value2, value3);
                        }
                    }
                }
                finally
                {
                    // Closing the reader also closes the file stream, on both the return path and
                    // the fall-through path.
                    reader.Close();
                }
            }

            //return not an FPGA file
            return null;
        }

        /// <summary>
        /// Check the fpga file version against the option card version to ensure it is compatible
        /// </summary>
        private bool SiPowerLinkCompatibilityCheck(IDevice device, SemanticVersion fpgaFileVersion, string fileLocation)
        {
            // Powerlink-only check that reads the hardware version and host firmware from SETUP by
            // number and buckets each into ranges before applying the rules below.
            IMenu setupMenu = device.Menu(SetupMenu);
            double expectedHardwareVersion = setupMenu.Parameter(HardwareVersionParNumber).GetValue().AsDouble;
            SemanticVersion hostFirmwareVersion = new SemanticVersion(setupMenu.Parameter(FirmwareVersionParNumber).GetValue().AsInt);
            // Host firmware from V01.03 up to V02.00 falls in no firmware bucket and passes the
            // first rule for any image; hardware above 2 and below 5 counts as none of PCB0, PCB1
            // or PCB2.
            bool isPcb0 = expectedHardwareVersion <= 2;
            bool isPcb1 = expectedHardwareVersion >= 5 && expectedHardwareVersion < 6;
            bool isPcb2 = expectedHardwareVersion >= 6;
            bool isFw100 = hostFirmwareVersion < new SemanticVersion("V01.03.00.00");
            bool isFw200 = hostFirmwareVersion >= new SemanticVersion("V02.00.00.00") && hostFirmwareVersion < new SemanticVersion("V02.02.00.00");
            bool isFw220 = hostFirmwareVersion >= new SemanticVersion("V02.02.00.00");
            // The image buckets leave gaps: for example 1.1.0 matches none of them and passes
            // every rule below.
            bool isFpgaFw100 = fpgaFileVersion >= new SemanticVersion("V01.00.00") && fpgaFileVersion <= new SemanticVersion("V01.00.99");
            bool isFpgaFw200 = fpgaFileVersion >= new SemanticVersion("V02.00.00") && fpgaFileVersion < new SemanticVersion("V02.01.00");
            bool isFpgaFw201 = fpgaFileVersion >= new SemanticVersion("V02.01.00");

            //ensure fw is compatible with option
            if ((isFpgaFw100 && (isFw200 || isFw220)) ||
            (isFpgaFw200 && (isFw100 || isFw220)) ||
            (isFpgaFw201 && (isFw100 || isFw200)))
            {
                // Refused pairs are 1.0.x images on hosts V02.00 or later, 2.0.x images on hosts
                // below V01.03 or from V02.02 on, and 2.1 or later images on hosts below V01.03 or
                // from V02.00 up to V02.02.
                return false;
            }

            //ensure pcb is compatible with option - originally used hardware to determine which
            //fpga file to expect but changed to the host fw due to new pcb 2 not changing the hardware version.
            if ((isFpgaFw100 && isPcb2) || (isFpgaFw200 && !isPcb2))
            {
                // 1.0.x images are refused on PCB2 hardware, and 2.0.x images on anything that is
                // not PCB2.
                return false;
            }

            if (isFpgaFw201 && (isPcb0 || isPcb1))
            {
                // For 2.1 or later images the header key must match the board, so the file is
                // re-read with the primary key for PCB0 or PCB1 and with the alternate key for
                // PCB2; for example hardware 6 with an image carrying only the primary key returns
                // false.
                int value = PowerlinkFPGAHeaderKey;

                if (CheckFileType(fileLocation, value) == null)
                {
                    return false;
                }
            }
            else if (isFpgaFw201 && isPcb2)
            {
                int value = PowerlinkFPGAHeaderKeyAlt;

                if (CheckFileType(fileLocation, value) == null)
                {
                    return false;
                }
            }
            
            // Anything not refused above passes, including boards and versions outside every
            // bucket.
            return true;
        }
    }
}
