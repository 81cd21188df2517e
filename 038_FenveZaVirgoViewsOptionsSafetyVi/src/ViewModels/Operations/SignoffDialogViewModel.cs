/*
 * Signs off the safety module's configuration and can then switch the module into operation mode.
 * The constructor picks the legacy or the current sign-off routine from the safety component's DLL
 * version, and Initialise forces a login and stops if the drive is active. Sign-off first checks
 * that the offline and online safety parameter sets give the same CRC. It then builds the report,
 * archives the encrypted parameter file under a name based on the sign-off start time, and stores
 * the signature in the online option. HasCompletedSuccessfully and _reportFile are shared by all
 * steps: they block a second sign-off, enable opening the report and gate
 * EnterExecutionModeCommand.
 */
using System;
using System.IO;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.MenuCommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Utils;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.PropertyCollection;
using FenveZa.ActivityShell.Contracts.UI;

using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    public class SignoffDialogViewModel : DialogViewModel
    {
        private FileInfo _reportFile;
        private string _infoMessage;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal SignoffDialogViewModel(SafetyManager safetyManager) : base(safetyManager)
        {
            if (safetyManager.SafetyComponent.DllVersion < 1030000u)
            {
                // Old legacy signoff
                SignOffCommand = new DelegateCommand(SignOffLegacy, CanSignOff);
            }
            else
            {
                // >= 1.3.0, Results in report and enter switchable mode must be done
                SignOffCommand = new DelegateCommand(SignOff, CanSignOff);
            }

            OpenReportCommand = new DelegateCommand(OpenReport);

            // The bool argument is the user's yes/no answer about entering operation mode; the
            // can-execute check ignores it.
            EnterExecutionModeCommand = new DelegateCommand<bool>(EnterExecuteMode, CanEnterExecuteMode);

            Subtitle = SR.SignOffSubtitle;

            // Signed off previously
            Logger.Info("SAFETY_COMMAND: SignoffDialog Opening");
            // A configuration that is already signed off opens as completed with the last report.
            // Sign-off is therefore disabled, while opening the report and entering operation mode
            // are available at once.
            if (SafetyManager.HasSignedOffCurrentConfiguration)
            {
                HasCompletedSuccessfully = true;
                _reportFile = safetyManager.SignoffFileManager.LastReportFileInfo;
            }
        }

        public DelegateCommand SignOffCommand { get; private set; }
        public DelegateCommand OpenReportCommand { get; private set; }
        public DelegateCommand<bool> EnterExecutionModeCommand { get; private set; }


        /// <summary>
        /// Null until a report exists. It has no setter, so the sign-off routines raise its change
        /// notice themselves after setting _reportFile.
        /// </summary>
        public string ReportFilename => _reportFile?.Name;

        public string InfoMessage
        {
            get { return _infoMessage; }

            set
            {
                if (_infoMessage != value)
                {
                    _infoMessage = value;
                    RaisePropertyChanged(() => InfoMessage);
                }
            }
        }


        /// <summary>
        /// Gives the same result as CanProceed: false on a comms failure, on completion or while a
        /// warning is shown.
        /// </summary>
        private bool CanSignOff()
        {
            if (!CanProceed())
            {
                return false;
            }

            // Simply there has been no serious problem, or it would not got this far
            return true;
        }

        internal override void Initialise()
        {
            // Force the login by the user before opening the signoff wizard
            bool dialogLoginResult = CoerceIsLoggedIn();
            // Both checks run in turn: a failed login closes the dialog, and the active-drive
            // check then still runs, setting its warning and closing the dialog if the drive is
            // active.
            if (!dialogLoginResult)
            {
                CloseDialog();
                Logger.Warn("SAFETY_COMMAND: SignoffDialog - User was not already logged in and login attempt failed.");
            }

            // Return if drive is active, signoff can't continue if it is active
            if (IsDriveActive())
            {
                WarningMessage = SR.SignOffWarning_DriveActive;
                CloseDialog();
                Logger.Warn("SAFETY_COMMAND: SignoffDialog - Drive is active, signoff can't continue.");
                return;
            }
        }

        /// <summary>
        /// Legacy signoff, used for safety component versions below 1.3.0.
        /// </summary>
        private void SignOffLegacy()
        {
            // A CRC that cannot be computed also fails this comparison, so it is reported with the
            // same mismatch warning.
            if (!CompareCrcs())
            {
                WarningMessage = SR.SignOffWarning_CrcsDoNotMatch;
                return;
            }

            // The wait cursor stays up while the report is built, the file is archived and the
            // signature is saved.
            using (new NestedWaitCursor())
            {
                SignoffDocumentBuilderLegacy builder = new SignoffDocumentBuilderLegacy(SafetyManager);

                // The builder's result sets completion, which in turn disables sign-off through
                // CanProceed.
                HasCompletedSuccessfully = builder.Build();

                if (HasCompletedSuccessfully)
                {
                    _reportFile = builder.ReportFileInfo;

                    RaisePropertyChanged(() => ReportFilename);

                    // Archiving failures are only logged, so the sign-off still counts as complete
                    // if the rename fails.
                    ArchiveEncryptedParameterFile(builder.SignoffStartTime);

                    // The option found for the online state is used directly as the property
                    // collection that receives the signature.
                    IPropertyCollection safetyOnlineOption =
                        GetSafetyOption(OnlineState.Online);

                    // Set this property in the options file as we now know the signature state is correct
                    safetyOnlineOption.SetProperty("Safety.SignedOffSignature",
                        SafetyManager.OfflineConfigurationSignature.ToString(), true);
                }
                else
                {
                    // The builder's own message is used when it has one, otherwise a generic
                    // reason, and either is placed inside the unsuccessful-sign-off text.
                    string reason = builder.WarningMessage ?? SR.SignOffWarning_UnknownReason;
                    WarningMessage = string.Format(SR.SignOffWarning_UnsuccessfulReason, reason);
                }

                builder.Dispose();
            }
        }

        /// <summary>
        /// Signoff for safety component versions 1.3.0 and above.
        /// </summary>
        private void SignOff()
        {
            if (!CompareCrcs())
            {
                WarningMessage = SR.SignOffWarning_CrcsDoNotMatch;
                return;
            }

            using (new NestedWaitCursor())
            {
                SignoffDocumentBuilder builder = new SignoffDocumentBuilder(SafetyManager);

                // Follows the same steps as SignOffLegacy but uses the current builder and adds an
                // information message on success.
                HasCompletedSuccessfully = builder.Build();

                if (HasCompletedSuccessfully)
                {
                    _reportFile = builder.ReportFileInfo;

                    RaisePropertyChanged(() => ReportFilename);

                    ArchiveEncryptedParameterFile(builder.SignoffStartTime);

                    IPropertyCollection safetyOnlineOption =
                        GetSafetyOption(OnlineState.Online);

                    // Set this property in the options file as we now know the signature state is correct
                    safetyOnlineOption.SetProperty("Safety.SignedOffSignature",
                        SafetyManager.OfflineConfigurationSignature.ToString(), true);

                    // Set only on success and only in this routine; the legacy routine shows no
                    // information message.
                    InfoMessage = string.Format(SR.InformationMessage_Signoff_NotificationOfExclusion);
                }
                else
                {
                    string reason = builder.WarningMessage ?? SR.SignOffWarning_UnknownReason;
                    WarningMessage = string.Format(SR.SignOffWarning_UnsuccessfulReason, reason);
                }

                builder.Dispose();
            }
        }

        /// <summary>
        /// A missing DriveActive parameter counts as not active. Comparing with true turns the
        /// null-propagated value into a plain bool.
        /// </summary>
        private bool IsDriveActive()
        {
            IParameter _driveIsActive = SafetyManager.ParentDrive.Parameter("DriveActive");

            return _driveIsActive?.Value.AsBool == true;
        }

        private bool CompareCrcs()
        {
            // The offline CRC is computed first; if it cannot be computed, the online one is never
            // calculated.
            ulong? offlineCrc = CalculateCrc(OnlineState.Offline);
            if (!offlineCrc.HasValue)
            {
                return false;
            }

            ulong? onlineCrc = CalculateCrc(OnlineState.Online);
            if (!onlineCrc.HasValue)
            {
                return false;
            }

            // Equal CRCs mean the offline and online parameter sets serialise to the same RPF
            // content.
            return offlineCrc.Value == onlineCrc.Value;
        }

        private ulong? CalculateCrc(OnlineState onlineState)
        {
            ulong? crc = default(ulong?);

            // Find safety option
            IOption safetyOption = GetSafetyOption(onlineState);
            // A missing option, or one whose OnlineState differs from the requested state, leaves
            // crc null, and the caller treats that as a failed comparison.
            if (safetyOption == null)
            {
                Logger.Warn("Failed to find {0} safety module", onlineState);
            }
            else if (safetyOption.OnlineState != onlineState)
            {
                Logger.Warn("Safety module has the wrong online state");
            }
            else
            {
                // Create a temp file
                string tempFilename = Path.GetTempFileName();

                // Write the parameters to the temp file
                try
                {
                    // Path.GetTempFileName already creates an empty file, so the delete below is
                    // needed whether or not writing succeeds. The parameters are written as an RPF
                    // file, and the file's bytes are hashed with the safety component's CRC64.
                    RawParameterFile.CreateFromParameters(
                        safetyOption,
                        safetyOption.Parameters,
                        RawParameterFileType.RPF,
                        tempFilename);

                    // Calculate the CRC of the file content
                    byte[] rawContent = File.ReadAllBytes(tempFilename);
                    ulong dllCRC = SafetyManager.SafetyComponent.GetCrc64(rawContent);

                    crc = dllCRC;
                }
                catch (Exception ex)
                {
                    // Any failure while writing, reading or hashing is logged and leaves crc null.
                    Logger.Error(ex, "Failed to create parameter file for safety module");
                }

                // Delete the temp file
                try
                {
                    // Delete errors are caught in a separate try and only logged, so a CRC that
                    // was already computed is still returned.
                    File.Delete(tempFilename);
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex, "Failed to delete temporary file");
                }
            }

            return crc;
        }

        private IOption GetSafetyOption(OnlineState onlineState)
        {
            switch (onlineState)
            {
                case OnlineState.Offline:
                    {
                        // Find the offline drive
                        IDrive offlineDrive = SafetyManager.ParentDrive.OfflineDrive;
                        if (offlineDrive == null)
                        {
                            Logger.Warn("Failed to find offline drive from online safety module");
                            return null;
                        }

                        // Find the offline safety module option
                        int slotNum = SafetyManager.SafetyOption.SlotNumber;
                        // The offline option is looked up in the parent drive's offline drive at
                        // the same slot number as the online safety option. A device in that slot
                        // that is not an IOption gives null through the as cast.
                        FenveZa.Slots.ISlot slot = offlineDrive.Slot(slotNum);
                        if (slot == null)
                        {
                            Logger.Warn("Failed to find offline slot from online safety module");
                            return null;
                        }

                        return slot.Device as IOption;
                    }

                case OnlineState.Online:
                    return SafetyManager.SafetyOption;

                default:
                    Logger.Warn("Invalid online state: {0}", onlineState);
                    return null;
            }
        }

        private void ArchiveEncryptedParameterFile(DateTime signoffStartTime)
        {
            Logger.Debug("Archiving encrypted parameter file");

            FileInfo file = SafetyManager.ParameterFileManager.EncryptedParameterFileInfo;
            // Nothing is archived when there is no encrypted parameter file or the file no longer
            // exists on disk.
            if (file != null && file.Exists)
            {
                // The new name is generated from the sign-off start time; if no name can be
                // generated, the file is left as it is.
                FileInfo newFileInfo = SafetyManager.ParameterFileManager.GenerateNewFileInfo(signoffStartTime);
                if (newFileInfo != null)
                {
                    Logger.Debug("Renaming '{0}' to '{1}'", file.Name, newFileInfo.Name);

                    try
                    {
                        // A failed move is logged and does not undo the sign-off.
                        file.MoveTo(newFileInfo.FullName);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Failed to rename encrypted parameter file");
                    }
                }
                else
                {
                    Logger.Warn("Failed to find new filename for renaming encrypted parameter file");
                }
            }
        }

        private void OpenReport()
        {
            // Does nothing until a report exists, whether from this sign-off or from an earlier
            // one found when the dialog opened.
            if (_reportFile != null)
            {
                SignoffDocument signOffReport = new SignoffDocument(_reportFile);
                signOffReport.Open();
            }
        }

        /// <summary>
        /// Unlike CanProceed, this check ignores warnings and the answer argument; it needs only
        /// completion and working comms.
        /// </summary>
        private bool CanEnterExecuteMode(bool arg)
        {
            return !HasCommsFailure && HasCompletedSuccessfully;
        }

        private void EnterExecuteMode(bool answer)
        {
            if (answer)
            {
                // The dialog is closed right after the mode request, so each outcome below is
                // reported in a separate message box.
                CommandMessageResult messageResult = SafetyManager.SetToOperationMode();

                CloseDialog();

                // Can't do anything else if we cannot enter operating, cannot enter testing from switchable due to no ability to stop the safe side causing an inhibit state
                // as the drive can be running.

                if (SafetyManager.SafetyState == SafetyState.Failure)
                {
                    // A failure state takes precedence over the returned result. For example, a
                    // reply of Executing while the safety state is Failure still shows the
                    // failed-state error with a summary of the last fault.
                    string faultString = DiagnosticDataManager.GetSummaryString(SafetyManager.GetLastFaultCode(), true);
                    Logger.Warn("SAFETY_COMMAND: SignoffDialog EnterExecuteMode Fault - " + faultString);

                    MessageDialog.Error(string.Format(SR.SignOffWarning_EnteredFailedState, faultString));
                }
                else if (messageResult == CommandMessageResult.Executing)
                {
                    MessageDialog.Info(SR.SignOffInfo_NowInOperatingMode);
                    Logger.Info("SAFETY_COMMAND: SignoffDialog EnterExecuteMode entering operating mode");
                }
                else if (messageResult == CommandMessageResult.ConfigurationFail)
                {
                    // ConfigurationFail also reports a summary of the last fault; any other result
                    // shows its enum name instead.
                    string faultString = DiagnosticDataManager.GetSummaryString(SafetyManager.GetLastFaultCode(), true);
                    Logger.Warn("SAFETY_COMMAND: SignoffDialog EnterExecuteMode Fault - " + faultString);

                    MessageDialog.Error(string.Format(SR.SignOffWarning_FailedToEnterOperatingMode, faultString));
                }
                else
                {
                    MessageDialog.Error(string.Format(SR.SignOffWarning_FailedToEnterOperatingModeWithError, messageResult.ToString()));
                    Logger.Warn("SAFETY_COMMAND: SignoffDialog EnterExecuteMode Fault - " + messageResult.ToString());
                }
            }
            else
            {
                // Answering no only closes the dialog and sends no mode request.
                CloseDialog();
                Logger.Info("SAFETY_COMMAND: SignoffDialog EnterExecuteMode answer no, don't enter operating mode");
            }
        }
    }
}
