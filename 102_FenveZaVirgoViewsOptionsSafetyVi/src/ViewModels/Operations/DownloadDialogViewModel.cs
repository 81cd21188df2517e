/*
 * Runs a safety-configuration download as a chain of dialog states. It validates the project
 * configuration and user identity, runs checks and configuration on the target, and writes an
 * encrypted parameter file to the module. It then waits for the module and its comms to settle,
 * and reads back the writable parameters to compare them. GetNewStateMethod picks the work for
 * each state, and UpdateStateRelatedProperties sets the texts shown for it. The file write and the
 * parameter reads are asynchronous: OnFileTransferComplete moves on after the write, and
 * OnParameterValueReturn sends each reply either to the post-download polling or to the base
 * comparison logic, depending on _postDownloadState. The config signature captured at download
 * start is used both for the acceptance check and as the stored verified signature. The Safety.*
 * option properties are cleared before the write and set again at the end.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Parameters.Values;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Connections;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Transfers;
using NLog;

#endregion

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    /// <summary>
    /// Fills in the generic transfer dialog for DownloadState. It supplies the success and
    /// read-back states, the rule for a failed compare, and the mapping from state to action that
    /// the base class uses.
    /// </summary>
    public class DownloadDialogViewModel : TransferDialogViewModel<DownloadState>
    {
        private const int PostDownloadConfigCheckTimeLimit = 10; // We'll wait up to 10 seconds for checks to start
        private const int PostDownloadCommsStabalisationTime = 2; // We'll wait up to 2 seconds after a download
        private const int PostDownloadCommsRecoveryTimeLimit = 10; // We'll wait up to 10 seconds for comms to recover after the download
        private const int PostDownloadCommsThrottleSleepMs = 100; // Sleep 100ms per check to avoid flooding the network during automatic checks
        private const int PostDownloadCommsLossSuppressionTime = 15000; // Comms should return within 15 seconds
        private const int MinimumMessageDurationMilliseconds = 1500; // Keep dialog messages on the screen for at least 1.5 seconds
        /// <summary>
        /// Remote path on the module that Comms.WriteFile writes the encrypted parameter file to.
        /// The error log in StartDownload repeats the same literal.
        /// </summary>
        private const string DestinationPath = "/safety/EncCDB";
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Stages of the post-download wait. None means no wait is running, so
        /// OnParameterValueReturn passes replies to the base class. Done is held only briefly
        /// inside PostDownloadStabalisationStateMachine and is then reset to None.
        /// </summary>
        private enum PostDownloadState
        {
            None,
            WaitingForConfigChecksToComplete,
            WaitForStableComms,
            WaitForCommsToRecover,
            Done
        }

        #region Data members

        /// <summary>
        /// Built by CheckConfiguration during validation and used by StartDownload. StartDownload
        /// nulls it whether or not the encrypted file is created, so it never outlives one download
        /// attempt.
        /// </summary>
        private ExtendedConfigWrapper _extendedConfigWrapper;
        /// <summary>
        /// Signature of the configuration being written. It is compared with the module's online
        /// signature after the download, and FinaliseDownload stores it as
        /// Safety.VerifiedSignature.
        /// </summary>
        private ulong _configChecksum;
        /// <summary>
        /// Backing field for HasFailed. The failure states in UpdateStateRelatedProperties set it,
        /// and StartValidation clears it.
        /// </summary>
        private bool _hasFailed;

        //Post download variables
        private DateTime _postDownloadTimeLimit;
        /// <summary>
        /// The current post-download stage, with _postDownloadTimeLimit holding that stage's
        /// deadline. It also decides where OnParameterValueReturn sends replies, so it must return
        /// to None whenever the wait ends, on success or on timeout.
        /// </summary>
        private PostDownloadState _postDownloadState;

        #endregion

        #region Constructors

        /// <summary>
        /// Both commands can run only while there is no comms failure. The download sequence itself
        /// starts in Initialise, not here.
        /// </summary>
        internal DownloadDialogViewModel(SafetyManager safetyManager) : base(safetyManager)
        {
            Logger.Info("SAFETY_COMMAND DownloadDialog opening");

            Subtitle = SR.DownloadSubtitle;
            TestCommand = new DelegateCommand(EnterTestMode, CanEnterTestMode);
            SignoffCommand = new DelegateCommand(EnterExecuteMode, CanEnterExecuteMode);
        }

        #endregion

        #region Properties

        protected override DownloadState SuccessTransferState
        {
            get { return DownloadState.Success; }
        }

        /// <summary>
        /// Every CompareState except Equal counts as an error, so any read-back value that is not
        /// identical fails verification.
        /// </summary>
        protected override bool IsErrorState(ParameterCompare parameter)
        {
            return parameter.State != CompareState.Equal; // Successful download must not fail paramater compare
        }

        /// <summary>
        /// The state in which StartVerification reads writable parameters back from the module for
        /// comparison.
        /// </summary>
        protected override DownloadState UploadState
        {
            get { return DownloadState.Verification; }
        }

        public ConfigErrorWrapper[] ConfigErrors { get; private set; }

        public ICommand TestCommand { get; set; }

        public ICommand SignoffCommand { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool HasFailed
        {
            get { return _hasFailed; }
            set
            {
                _hasFailed = value;
                RaisePropertyChanged(() => HasFailed);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Clears Comms and detaches the three handlers that StartDownload attaches, then lets the
        /// base class dispose. Comms can be null here, for example when no connection existed.
        /// </summary>
        public override void Dispose()
        {
            if (Comms != null)
            {
                Comms.Clear();
                Comms.FileTransferComplete -= OnFileTransferComplete;
                Comms.FileTransferProgressChanged -= OnFileTransferProgressChanged;
                Comms.ParameterValueReturn -= OnParameterValueReturn;
            }

            base.Dispose();
        }

        /// <summary>
        /// Records whether the dialog ended in the Success state before closing. Closing from any
        /// earlier or failed state therefore leaves Safety.VerificationSuccessful as False.
        /// </summary>
        protected override void CloseDialog()
        {
            SafetyManager.SafetyOption.SetProperty("Safety.VerificationSuccessful",
                                                   CurrentDialogState.Equals(SuccessTransferState)
                                                       ? bool.TrueString
                                                       : bool.FalseString, true);

            base.CloseDialog();
        }

        /// <summary>
        /// Called when the dialog is being closed.
        /// </summary>
        /// <remarks>Cancels the file transfer if the user closes the dialog whilst a transfer is in progress.</remarks>
        internal override bool DialogClosing()
        {
            // Only the Download state has a file transfer to cancel. During PostDownload or
            // Verification nothing is cancelled here.
            if (CurrentDialogState == DownloadState.Download)
                Comms.CancelFileTransfer();

            return base.DialogClosing();
        }

        /// <summary>
        /// Moving to Validation after base initialisation starts the sequence, and StartValidation
        /// is its first action.
        /// </summary>
        internal override void Initialise()
        {
            base.Initialise();
            ChangeState(DownloadState.Validation);
        }

        protected override void UpdateStateRelatedProperties()
        {
            // A transfer counts as in progress both while the file is written and while parameters
            // are read back.
            IsTransferInProgress = CurrentDialogState == DownloadState.Download ||
                                   CurrentDialogState == DownloadState.Verification;

            switch (CurrentDialogState)
            {
                case DownloadState.Validation:
                    Subtitle = SR.DownloadSubtitle_ValidateConfig;
                    OperationText = SR.DownloadState_ValidationInProgress;
                    break;
                case DownloadState.ValidationFailed:
                    OperationText = SR.DownloadState_ValidationFailed;
                    Logger.Warn("SAFETY_COMMAND: DownloadDialog - " + OperationText);
                    break;
                case DownloadState.PreDownloadConfiguration:
                    OperationText = SR.DownloadState_CheckingAndConfiguringTarget;
                    break;
                case DownloadState.PreDownloadConfigurationFailed:
                    // No OperationText is set here. PreDownload writes the grouped error list into
                    // OperationText before changing state, so this line logs that list.
                    Logger.Warn("SAFETY_COMMAND: DownloadDialog - " + OperationText);
                    break;
                case DownloadState.Download:
                    Subtitle = SR.DownloadSubtitle_DownloadConfig;
                    OperationText = SR.DownloadState_DownloadInProgress;
                    break;
                case DownloadState.DownloadFailed:
                    OperationText = SR.DownloadState_DownloadFailed;
                    Logger.Warn("SAFETY_COMMAND: DownloadDialog - " + OperationText);
                    // HasFailed is set only for the download, FSoE-comms and verification
                    // failures. Validation and pre-download failures leave it false.
                    HasFailed = true;
                    break;
                // PreDownload sets the subtitle for this state before the state change.
                case DownloadState.FSoECommsActive:
                    OperationText = SR.DownloadState_CommsActive;
                    HasFailed = true;
                    break;
                case DownloadState.PostDownload:
                    OperationText = SR.DownloadState_CheckingConfigAccepted;
                    break;
                case DownloadState.Verification:
                    Subtitle = SR.DownloadSubtitle_VerifyingConfig;
                    OperationText = SR.DownloadState_VerificationInProgress;
                    break;
                case DownloadState.DownloadFinalisation:
                    Subtitle = SR.DownloadSubtitle_Finalising;
                    OperationText = SR.DownloadState_FinalisingTasks;
                    break;
                case DownloadState.VerificationFailed:
                    // NumberOfErrors is formatted into the text; for example, three differing
                    // parameters give the failure message with 3.
                    OperationText = string.Format(SR.DownloadState_VerificationFailed, NumberOfErrors);
                    HasFailed = true;
                    Logger.Warn("SAFETY_COMMAND: DownloadDialog - " + OperationText);
                    break;
                case DownloadState.Success:
                    Subtitle = SR.DownloadSubtitle_DownloadedConfig;
                    OperationText = SR.DownloadState_DownloadedSuccessfully;
                    break;
            }
        }

        /// <summary>
        /// After the read-back, any compare error leads to VerificationFailed. No errors lead to
        /// DownloadFinalisation, which stores the verified signature before moving to Success.
        /// </summary>
        protected override DownloadState GetStateAfterUpload(bool hasErrors)
        {
            return hasErrors ? DownloadState.VerificationFailed : DownloadState.DownloadFinalisation;
        }

        protected override void FinishWithSuccess()
        {
            // The property is written before the post-verification tasks run, so it already holds
            // True while they execute.
            SafetyManager.SafetyOption.SetProperty("Safety.VerificationSuccessful", bool.TrueString,
                                                   true);
            SafetyManager.PostVerificationTasks();

            Logger.Info("SAFETY_COMMAND: DownloadDialog - Finished with success");

            base.FinishWithSuccess();
        }

        protected override void FinishWithFailure()
        {
            // As in FinishWithSuccess, the property is written to False before the
            // post-verification tasks run.
            SafetyManager.SafetyOption.SetProperty("Safety.VerificationSuccessful",
                                                   bool.FalseString, true);
            Logger.Warn("SAFETY_COMMAND: DownloadDialog - Finished with failure");
            SafetyManager.PostVerificationTasks();

            base.FinishWithFailure();
        }

        /// <summary>
        /// Maps the current state to its work. The successful path is Validation,
        /// PreDownloadConfiguration, Download, PostDownload, Verification, DownloadFinalisation,
        /// then Success. The default branch sends every other state to FinishWithFailure, including
        /// ValidationFailed, PreDownloadConfigurationFailed, DownloadFailed, FSoECommsActive and
        /// VerificationFailed.
        /// </summary>
        protected override Action GetNewStateMethod()
        {
            Action method;

            switch (CurrentDialogState)
            {
                case DownloadState.Validation:
                    method = StartValidation;
                    break;
                case DownloadState.PreDownloadConfiguration:
                    method = PreDownload;
                    break;
                case DownloadState.Download:
                    method = StartDownload;
                    break;
                case DownloadState.PostDownload:
                    method = PostDownload;
                    break;
                case DownloadState.Verification:
                    method = StartVerification;
                    break;
                case DownloadState.DownloadFinalisation:
                    method = FinaliseDownload;
                    break;
                case DownloadState.Success:
                    method = FinishWithSuccess;
                    break;
                default:
                    method = FinishWithFailure;
                    break;
            }

            return method;
        }

        private void StartValidation()
        {
            // Reset at the start of every validation so a flag from an earlier run does not carry
            // over.
            HasFailed = false;

            // PreDownloadValidation runs synchronously on the calling thread, so the busy cursor
            // covers it. The default cursor is restored before any branch is taken.
            ShowBusyCursor();
            ValidationCode validationCode = SafetyManager.PreDownloadValidation();
            ShowDefaultCursor();

            // Any code other than Success is turned into a user message by GetValidationWarning.
            if (validationCode != ValidationCode.Success)
            {
                WarningMessage = GetValidationWarning(validationCode);
                ChangeState(DownloadState.ValidationFailed);
                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                return;
            }

            // Comparing with true means false, and also null if the property is nullable, both
            // trigger a login attempt. The check repeats after the login command because the
            // command may still leave no identity.
            if (SafetyManager.IsIdentified != true)
            {
                SafetyManager.ExecuteLoginCommand(false);
                if (SafetyManager.IsIdentified != true)
                {
                    WarningMessage = SR.ValidateNoIdentity;
                    Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                    ChangeState(DownloadState.ValidationFailed);
                    return;
                }
            }

            // CheckConfiguration publishes ConfigErrors even when it fails, so the dialog can list
            // what went wrong.
            if (!CheckConfiguration())
            {
                ChangeState(DownloadState.ValidationFailed);
                return;
            }

            // The login must be confirmed by CoerceIsLoggedIn(false) before the target checks run;
            // otherwise validation fails.
            if (!CoerceIsLoggedIn(false))
            {
                ChangeState(DownloadState.ValidationFailed);
                return;
            }

            ChangeState(DownloadState.PreDownloadConfiguration);
        }

        /// <summary>
        /// Builds the extended config, runs the safety component's check on it, and publishes the
        /// errors with readable captions, sorted by location. If the extended config cannot be
        /// created, it returns false without changing ConfigErrors.
        /// </summary>
        private bool CheckConfiguration()
        {
            _extendedConfigWrapper = CreateExtendedConfig();

            if (_extendedConfigWrapper == null)
                return false;

            ConfigErrorWrapper[] errors;

            CheckConfigurationResult result =
                SafetyManager.SafetyComponent.CheckConfiguration(out errors, _extendedConfigWrapper);

            // Captions are keyed by the same location codes the errors carry;
            // CreateErrorLocationsAndCaptions defines the key scheme.
            Dictionary<uint, string> locations = CreateErrorLocationsAndCaptions();

            foreach (ConfigErrorWrapper error in errors)
            {
                error.UpdateLocationCaption(locations);
            }

            // Sorting by Location puts a function's entries and the parameters of the same menu
            // number close together; for example, 3000 sorts just before 3012.
            ConfigErrors = errors.OrderBy(ce => ce.Location).ToArray();
            RaisePropertyChanged(() => ConfigErrors);

            return result.IsSuccess;
        }

        /// <summary>
        /// Builds the caption lookup. Parameters use menu*1000 + parameter and function instances
        /// use code*1000, so menu 3 parameter 12 gives key 3012 and function instance 5 gives 5000.
        /// The setup view model is disposed once the dictionary is built.
        /// </summary>
        private Dictionary<uint, string> CreateErrorLocationsAndCaptions()
        {
            var dict = new Dictionary<uint, string>();

            using (var vm = SafetyManager.GetSetupViewModel())
            {
                // Obviously parameters aren't really locations within functions but we're combining the dict
                // with the func data in one data member in ConfigErrorWrapper
                foreach (var parameter in vm.ViewParameters.OfType<ISafetyParameter>())
                {
                    uint key = (uint) (parameter.MenuNumber*1000 + parameter.ParamNumber);
                    // Dictionary.Add throws ArgumentException on a repeated key, so every computed
                    // key must be distinct.
                    dict.Add(key, parameter.FullContextCaption);
                }

                foreach (var function in vm.FunctionsSetup.Functions)
                {
                    foreach (int location in function.GetInstanceCodes())
                    {
                        // The cast applies to location before the multiplication, so the product
                        // is computed as uint; location 7 gives 7000.
                        uint key = (uint) location*1000;
                        dict.Add(key, function.Name);
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Writes the encrypted config to the module. This only starts the file transfer: the
        /// result arrives later through OnFileTransferComplete, so a true return from WriteFile
        /// leaves the state unchanged.
        /// </summary>
        private void StartDownload()
        {
            Logger.Debug("Starting download");

            IOption safeOption = SafetyManager.SafetyOption;
            // Signature, sign-off, last-download and verification properties are removed first.
            // After any failure below, none of them still describes the previous configuration.
            safeOption.RemoveProperty("Safety.VerifiedSignature");
            safeOption.RemoveProperty("Safety.SignedOffSignature");
            safeOption.RemoveProperty("Safety.LastDownload");
            safeOption.RemoveProperty("Safety.VerificationSuccessful");

            // _extendedConfigWrapper is nulled on both the failure and the success path, so a
            // further attempt needs validation to rebuild it.
            if (!CreateEncryptedParameterFile(_extendedConfigWrapper))
            {
                _extendedConfigWrapper = null;
                WarningMessage = SR.DownloadWarning_FailedToCreateConfigFile;
                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                ChangeState(DownloadState.DownloadFailed);
                return;
            }

            // The signature is copied before the wrapper is released. It is the value the module's
            // online signature must match after the download.
            _configChecksum = _extendedConfigWrapper.Signature;
            _extendedConfigWrapper = null;

            // The handlers are attached only once Comms exists and reports no failure.
            if (Comms == null || HasCommsFailure)
            {
                WarningMessage = SR.TransferWarning_CommsFailed;
                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                ChangeState(DownloadState.DownloadFailed);
                return;
            }

            // ParameterValueReturn is attached here as well because the post-download polling
            // depends on its replies.
            Comms.FileTransferComplete += OnFileTransferComplete;
            Comms.FileTransferProgressChanged += OnFileTransferProgressChanged;
            Comms.ParameterValueReturn += OnParameterValueReturn;
            Progress = 0;

            // Start the transfer process
            var encryptedParameterFile = SafetyManager.ParameterFileManager.EncryptedParameterFileInfo;

            // A missing or absent file is caught before any login or transfer, so nothing is sent
            // to the module.
            if (encryptedParameterFile == null || !encryptedParameterFile.Exists)
            {
                Logger.Error("StartDownload() encrypted parameter file does not exist.");
                WarningMessage = SR.DownloadWarning_ConfigFileMissing;
                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                ChangeState(DownloadState.DownloadFailed);
                return;
            }

            // An offline project session on its own does not log in to the module, so this logs in
            // before the transfer writes to it.
            if (SafetyManager.IsProjectLoggedIn && !SafetyManager.IsModuleLoggedIn)
            {
                // We are in an offline data session but we are now using comms to download
                // Login to the module so we can automatically update the 'Last Download' setting
                Logger.Debug("Logging in to online safety module because already logged in to offline module.");
                SafetyManager.Login(false);
            }

            Logger.Info("Starting file transfer");
            // A false return means the transfer could not be started at all.
            bool retVal = Comms.WriteFile(encryptedParameterFile.FullName, DestinationPath, true);
            if (!retVal)
            {
                Logger.Error("DownloadDialogViewModel StartDownload(), start WriteFile from " +
                             encryptedParameterFile.FullName + " to /safety/EncCDB");
                WarningMessage = SR.DownloadWarning_WriteConfigFileFailed;
                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                ChangeState(DownloadState.DownloadFailed);
            }
        }

        /// <summary>
        /// Runs the target checks and configuration synchronously through
        /// SafetyManager.PreDownloadTasks. It shows each action that is reported and, on failure,
        /// the errors grouped by key.
        /// </summary>
        private void PreDownload()
        {
            // The handler below captures messageUpdatedTime and updates it on every message, so
            // each interval is measured from the previous message.
            DateTime messageUpdatedTime = DateTime.Now;
            TimeSpan minimumMessageDuration = TimeSpan.FromMilliseconds(MinimumMessageDurationMilliseconds);

            // An active FSoE connection stops the download before any target task runs.
            if (SafetyManager.FSoECommsActive())
            {
                Subtitle = SR.DownloadSubtitle_NetworkCheckFailed;
                ChangeState(DownloadState.FSoECommsActive);
            }
            else
            {
                ConfigurationAndCheckInfo cci = new ConfigurationAndCheckInfo();
                cci.CurrentActionChanged += (sender, args) =>
                                           {
                                               TimeSpan messageDuration = DateTime.Now - messageUpdatedTime;
                                               messageUpdatedTime = DateTime.Now;

                                               // Example: if the next action arrives 400 ms after
                                               // the last one, the handler sleeps the full 1500 ms,
                                               // not the remaining 1100 ms.
                                               // Dispatcher.CurrentDispatcher is the dispatcher of
                                               // the thread raising the event, and Invoke blocks
                                               // until the idle-priority work, including the sleep,
                                               // has run.
                                               if (messageDuration < minimumMessageDuration)
                                               {
                                                   // First kick the UI thread so it has a chance to process anything it
                                                   // needs to do before we pass it a message to display
                                                   Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                                                                                      new Action(() =>
                                                                                                {
                                                                                                    Logger.Debug(
                                                                                                        "Waiting briefly to allow the user enough time to see the current progress message.");
                                                                                                    // Sleep briefly to keep this progress message on the screen for long enough
                                                                                                    // that th user can see what it is
                                                                                                    Thread.Sleep(
                                                                                                        minimumMessageDuration);
                                                                                                }));
                                               }

                                               // The new text is set only after any wait, so the
                                               // previous message stays visible for the whole
                                               // delay.
                                               OperationText = cci.CurrentAction;
                                           };
                if (SafetyManager.PreDownloadTasks(cci))
                {
                    ChangeState(DownloadState.Download);
                }
                else
                {
                    var sb = new StringBuilder();
                    // Each key becomes a "Key:" line followed by one "- message" line per entry;
                    // for example, a key with two messages renders as three lines.
                    foreach (var kvp in cci.Errors)
                    {
                        sb.Append(kvp.Key).AppendLine(":");
                        foreach (var message in kvp.Value)
                        {
                            sb.Append("- ").AppendLine(message);
                        }
                    }

                    Subtitle = SR.DownloadSubtitle_TargetDeviceChecksFailed;
                    OperationText = sb.ToString(); // Message from the task manager
                    ChangeState(DownloadState.PreDownloadConfigurationFailed);
                }
            }
        }

        /// <summary>
        /// Runs once the file transfer reports success. It records the download time in UTC in the
        /// universal sortable "u" format, which ends in Z, then starts the stabilisation polling.
        /// </summary>
        private void PostDownload()
        {
            Logger.Info("Waiting for module and comms to stabilize...");

            // Update the 'last download' property to the current UTC time
            SafetyManager.SafetyOption.SetProperty("Safety.LastDownload", DateTime.UtcNow.ToString("u"), true);

            // The default Unknown status is passed, so the None branch runs first and sends the
            // first poll.
            PostDownloadStabalisationStateMachine();
        }

        /// <summary>
        /// Polls the module by requesting value (1, 0) and moves on with each reply, which
        /// OnParameterValueReturn passes back in with its status. Only Disconnected counts as no
        /// response; every other status counts as the module answering. Each stage sets its own
        /// deadline in _postDownloadTimeLimit and checks it only when a reply arrives.
        /// </summary>
        private void PostDownloadStabalisationStateMachine(ValueStatus valueStatus = ValueStatus.Unknown)
        {
            switch (_postDownloadState)
            {
                case PostDownloadState.None:
                    // Tell the connection manager that we're going to stop comms until we recover from the following the module
                    var connectionManager = IoC.TryGetInstance<IConnectionManager>();

                    // Suppression is skipped when no connection manager is registered, and the
                    // polling continues anyway.
                    if (connectionManager != null)
                    {
                        // We have to suppress comms loss notifications for a few seconds after the download because
                        // the module has already applied the change when it returns the 'accepted' message
                        // and we can't therefore prevent it from losing comms between the download and the re-initialisation
                        connectionManager.SuppressCommsLossNotification(
                            SafetyManager.SafetyOption.ParentDrive.ConnectionSettings.Address,
                            PostDownloadCommsLossSuppressionTime);
                    }

                    // The stage is set before the request so that its reply is routed here rather
                    // than to the base handler.
                    _postDownloadState = PostDownloadState.WaitingForConfigChecksToComplete;
                    _postDownloadTimeLimit = DateTime.Now.AddSeconds(PostDownloadConfigCheckTimeLimit);
                    Comms.RequestValue(1, 0, PValue.Unknown);
                    break;
                case PostDownloadState.WaitingForConfigChecksToComplete:
                    {
                        // Example: from download plus 0 s to plus 10 s, each Disconnected reply
                        // leads to another poll 100 ms later. The first reply that is not
                        // Disconnected moves on to the stability window.
                        if (valueStatus == ValueStatus.Disconnected)
                        {
                            // Module is still doing the config checks and applying the new configuration if it passed
                            if (DateTime.Now < _postDownloadTimeLimit)
                            {
                                // Keep waiting until we hear back from the module or time runs out
                                Logger.Debug("Module still doing configuration checks...");
                                // Thread.Sleep blocks whichever thread delivered the reply for 100
                                // ms between polls.
                                Thread.Sleep(PostDownloadCommsThrottleSleepMs);
                                Comms.RequestValue(1, 0, PValue.Unknown);
                            }
                            else
                            {
                                // On timeout the stage returns to None before the state changes to
                                // DownloadFailed, so late replies are no longer handled here.
                                Logger.Warn("Module failed to respond (configuration tests)");
                                // Module has been silent for a few seconds, likely rejected config
                                _postDownloadState = PostDownloadState.None;
                                ChangeState(DownloadState.DownloadFailed);
                                WarningMessage = SR.DownloadWarning_ModuleDidNotRespond;
                                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                            }
                        }
                        else
                        {
                            Logger.Debug("Module responding after configuration checks, now waiting in case network stack gets reset");
                            // Module received checksum and hasn't rejected it
                            _postDownloadState = PostDownloadState.WaitForStableComms;
                            // Starts a 2 second window. If comms are still up when it ends, they
                            // are taken as stable.
                            _postDownloadTimeLimit = DateTime.Now.AddSeconds(PostDownloadCommsStabalisationTime);

                            // Double check comms are back and then wait a few more seconds because otherwise
                            // module might reboot due to comms time out with old network settings and the download would fail
                            Comms.RequestValue(1, 0, PValue.Unknown);
                        }
                        break;
                    }
                case PostDownloadState.WaitForStableComms:
                    {
                        // With about 100 ms plus reply time per poll, a steady module is polled at
                        // most about 20 times before the 2 second window closes and the stage
                        // becomes Done.
                        if (DateTime.Now < _postDownloadTimeLimit)
                        {
                            if (valueStatus != ValueStatus.Disconnected)
                            {
                                // Module is responding and network change hasn't occurred in a few seconds
                                // Keep waiting until we hear back from the module or time runs out
                                Logger.Debug("Comms still active.");
                                Thread.Sleep(PostDownloadCommsThrottleSleepMs);
                                Comms.RequestValue(1, 0, PValue.Unknown);
                            }
                            else
                            {
                                Logger.Info("Comms lost - comms stack must be resetting");
                                // Module is not responding so it must be reinitialising the comms driver
                                // and we might get new network settings in a few seconds
                                _postDownloadState = PostDownloadState.WaitForCommsToRecover;
                                // Losing comms inside the window switches to waiting for recovery,
                                // with a fresh 10 second deadline.
                                _postDownloadTimeLimit = DateTime.Now.AddSeconds(PostDownloadCommsRecoveryTimeLimit);
                                Comms.RequestValue(1, 0, PValue.Unknown);
                            }
                        }
                        else
                        {
                            // Comms steady
                            Logger.Info("Comms wasn't lost so continuing.");
                            _postDownloadState = PostDownloadState.Done;
                        }
                        break;
                    }
                case PostDownloadState.WaitForCommsToRecover:
                    {
                        // Any reply that is not Disconnected means the module is back, and the
                        // stage becomes Done.
                        if (valueStatus == ValueStatus.Disconnected)
                        {
                            // Module is still not responding
                            if (DateTime.Now < _postDownloadTimeLimit)
                            {
                                // Keep waiting until we hear back from the module or time runs out
                                Thread.Sleep(PostDownloadCommsThrottleSleepMs);
                                Comms.RequestValue(1, 0, PValue.Unknown);
                            }
                            else
                            {
                                // Timed out. On file transfer complete, we don't know if the file transfer succeeded
                                _postDownloadState = PostDownloadState.None;
                                // As in the configuration-check timeout, the stage was reset to
                                // None first so later replies go to the base handler.
                                ChangeState(DownloadState.DownloadFailed);
                                WarningMessage = SR.DownloadWarning_NoResponseAfterCommsReinitialisation;
                                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                            }
                        }
                        else
                        {
                            // Module came back after network settings reset are now stable
                            _postDownloadState = PostDownloadState.Done;
                        }
                        break;
                    }
            }

            // Done is handled after the switch so that both stable and recovered comms share this
            // follow-up. The stage returns to None before PostDownloadTasks, so replies from then
            // on go to the base handler.
            if (_postDownloadState == PostDownloadState.Done)
            {
                Logger.Debug("Module comms ok, continuing post download tasks.");
                _postDownloadState = PostDownloadState.None;
                SafetyManager.PostDownloadTasks();

                // The module has accepted the download only if its online signature matches the
                // checksum captured in StartDownload. A mismatch is reported with the last fault's
                // summary when that summary is not empty.
                if (SafetyManager.OnlineConfigurationSignature != _configChecksum)
                {
                    // Module did not accept encoded parameter file.
                    string diagnosticsCode = DiagnosticDataManager.GetSummaryString(SafetyManager.GetLastFaultCode(),
                                                                                    false);

                    if (!string.IsNullOrEmpty(diagnosticsCode))
                    {
                        WarningMessage = string.Format(SR.DownloadWarning_ConfigNotAcceptedWithFault,
                                                       diagnosticsCode);
                        Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                    }
                    else
                    {
                        WarningMessage = SR.DownloadWarning_ConfigNotAccepted;
                        Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                    }

                    ChangeState(DownloadState.DownloadFailed);
                }
                else if (SafetyManager.SafetyState == SafetyState.Failure)
                {
                    // Even with a matching signature, a module in the Failure safety state fails
                    // the download, and the message includes its last fault summary.
                    WarningMessage = string.Format(SR.DownloadWarning_ModuleEnteredFailureState,
                                                   DiagnosticDataManager.GetSummaryString(
                                                       SafetyManager.LastFaultCode.AsUInt, true));
                    Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                    ChangeState(DownloadState.DownloadFailed);
                }
                else
                {
                    // Our configuration was accepted
                    ChangeState(DownloadState.Verification);
                }
            }
        }

        /// <summary>
        /// Reads back every writable parameter for comparison. The results are judged with
        /// IsErrorState and GetStateAfterUpload; if no parameter can be populated, verification
        /// fails at once.
        /// </summary>
        private void StartVerification()
        {
            Logger.Debug("Starting verification");

            ResetUploadProgress();

            if (!PopulateParametersToUpload(ParameterOptions.Writable))
            {
                WarningMessage = SR.DownloadWarning_NoParametersToVerify;
                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                ChangeState(DownloadState.VerificationFailed);
                return;
            }

            HasUploadStarted = true;

            // Uploads go through SafetyManager.Comms, and their replies reach the base handler
            // because _postDownloadState is None by this point.
            foreach (ParameterCompare parameter in Transfer)
            {
                parameter.Upload(SafetyManager.Comms);
            }
        }

        /// <summary>
        /// Stores the checksum as a decimal string; for example, a signature of 255 is stored as
        /// "255".
        /// </summary>
        private void FinaliseDownload()
        {
            SafetyManager.SafetyOption.SetProperty("Safety.VerifiedSignature",
                                                   _configChecksum.ToString(), true);
            ChangeState(DownloadState.Success);
        }

        /// <summary>
        /// Maps a validation code to a user message. Any code not listed falls to the generic
        /// system-failure message, and the code itself is logged whichever branch is taken.
        /// </summary>
        private string GetValidationWarning(ValidationCode code)
        {
            string warningMessage = "";

            switch (code)
            {
                case ValidationCode.NetworkSetupFailed:
                    warningMessage = SR.WarningMessage_InvalidNetworkSetup;
                    break;
                case ValidationCode.NetworkSetupIncompatibleFieldbusFirmware:
                    warningMessage = SR.WarningMessage_IncompatibleFieldbusFirmware;
                    break;
                case ValidationCode.InputSetupFailed:
                    warningMessage = SR.WarningMessage_InvalidInputSetup;
                    break;
                case ValidationCode.OutputSetupFailed:
                    warningMessage = SR.WarningMessage_InvalidOutputSetup;
                    break;
                case ValidationCode.SystemSetupFailed:
                    warningMessage = SR.WarningMessage_InvalidSystemSetup;
                    break;
                case ValidationCode.EncoderSetupFailed:
                    warningMessage = SR.WarningMessage_InvalidEncoderSetup;
                    break;
                case ValidationCode.ScopeSetupFailed:
                    warningMessage = SR.WarningMessage_EncoderDifferencesForOnlineDrive;
                    break;
                case ValidationCode.FunctionValidationFailed:
                    warningMessage = SR.WarningMessage_InvalidFunctions;
                    break;
                case ValidationCode.MaxFunctionCountFailed:
                    warningMessage = SR.WarningMessage_MaximumFunctionCount;
                    break;
                case ValidationCode.CyclicCheckFailed:
                    warningMessage = SR.WarningMessage_CircularPaths;
                    break;
                default:
                    warningMessage = SR.WarningMessage_SystemFailure;
                    break;
            }

            Logger.Warn(string.Format("Download failed, validation warning {0}", code));

            return warningMessage;
        }

        /// <summary>
        /// Turns the transfer and file status into a message. Only DriveSpecificError looks at
        /// fileStatus, where an unlisted file status is shown by its numeric value. An unlisted
        /// transfer status is shown by its name, and both statuses are always logged as an error.
        /// </summary>
        private string GetFileTransferStatusWarning(FileTransferStatus status, FileStatus fileStatus)
        {
            string warningMessage = "";

            switch (status)
            {
                case FileTransferStatus.Timeout:
                    warningMessage = SR.DownloadWarning_DownloadTimedOut;
                    break;
                case FileTransferStatus.FileOpenError:
                    warningMessage = SR.DownloadWarning_FailedToOpenDownloadFile;
                    break;
                case FileTransferStatus.DriveSpecificError:
                    switch (fileStatus)
                    {
                        case FileStatus.ReturnMessageIdMismatch: // Return message id mismatch: Module has not accepted command yet
                            warningMessage = SR.DownloadWarning_ModuleFailedToRespond;
                            break;
                        case FileStatus.ModuleNotInConfigMode:
                            warningMessage = SR.DownloadWarning_ConfigProtected;
                            break;
                        case FileStatus.FileNotCompatible:
                            warningMessage = SR.DownloadWarning_FileNotCompatibleWithModule;
                            break;
                        case FileStatus.ChecksumIncorrect:
                            warningMessage = SR.DownloadWarning_FileChecksumIncorrect;
                            break;
                        case FileStatus.ValidityFlagNotSet:
                            warningMessage = SR.DownloadWarning_ValidityFlagNotSet;
                            break;
                        case FileStatus.IdentityCodeMismatch:
                            warningMessage = SR.DownloadWarning_IdentityCodesNotCorrect;
                            break;
                        default:
                            warningMessage = string.Format(SR.DownloadWarning_DownloadNotAccepted, (int) fileStatus);
                            break;
                    }
                    break;
                case FileTransferStatus.FileTransferError:
                    warningMessage = SR.DownloadWarning_FailedToWriteDownloadFile;
                    break;
                case FileTransferStatus.Cancelled:
                    warningMessage = SR.DownloadWarning_DownloadCancelled;
                    break;
                default:
                    warningMessage = string.Format(SR.DownloadWarning_DownloadFailedWithStatus, status.ToString());
                    break;
            }

            Logger.Error("Download failed, file transfer status {0}, file status {1}.", status.ToString(),
                         fileStatus.ToString());

            return warningMessage;
        }

        #endregion

        #region Events, properties, methods: Commands

        /// <summary>
        /// Both commands are enabled only while there is no comms failure. Each one closes this
        /// dialog first, which records Safety.VerificationSuccessful, before handing over to the
        /// next view.
        /// </summary>
        private bool CanEnterExecuteMode()
        {
            return !HasCommsFailure;
        }

        private void EnterExecuteMode()
        {
            CloseDialog();
            SafetyManager.ExecuteSignoffCommand();
        }

        private bool CanEnterTestMode()
        {
            return !HasCommsFailure;
        }

        private void EnterTestMode()
        {
            CloseDialog();
            SafetyManager.LaunchDiagnosticsView();
        }

        #endregion
        #region Events, properties, methods: Event handlers

        /// <summary>
        /// Progress is assigned first so the description uses the same value; for example, 45 gives
        /// the progress text formatted with 45.
        /// </summary>
        private void OnFileTransferProgressChanged(object sender, TransferProgressEventArgs e)
        {
            Progress = e.Progress;
            TransferDescription = string.Format(SR.DownloadState_Progress, Progress);
        }

        private void OnFileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            Logger.Info("File transfer complete. Status={0}, FileStatus={1}", e.Status, e.FileStatus);

            FileTransferStatus status = e.Status;
            FileStatus fileStatus = e.FileStatus;

            // A complete transfer alone is not enough: the file status must also be a success, or
            // the result is reported as a failure with a matching warning.
            if (e.Ok)
            {
                // PostDownload records the download time and starts the stabilisation polling.
                ChangeState(DownloadState.PostDownload);
            }
            else
            {
                WarningMessage = GetFileTransferStatusWarning(status, fileStatus);
                Logger.Warn("SAFETY_COMMAND: DownloadDialog - WarningMessage - " + WarningMessage);
                ChangeState(DownloadState.DownloadFailed);
            }
        }

        /// <summary>
        /// While the post-download wait runs, every reply drives the state machine whatever its
        /// menu and parameter. Otherwise, for example during verification, the base class handles
        /// it.
        /// </summary>
        protected override void OnParameterValueReturn(int menuNumber, int parameterNumber, PValue value)
        {
            if (_postDownloadState != PostDownloadState.None)
            {
                PostDownloadStabalisationStateMachine(value.Status);
            }
            else
            {
                base.OnParameterValueReturn(menuNumber, parameterNumber, value);
            }
        }

        #endregion
    }
}
