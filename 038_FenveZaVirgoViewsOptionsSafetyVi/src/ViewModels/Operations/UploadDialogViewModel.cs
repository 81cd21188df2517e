/*
 * Runs the safety configuration upload through Validation, Upload, Update and Success, with
 * failure states that end through FinishWithFailure. Initialise subscribes to comms replies and
 * starts validation. StartUpload sends a request for every listed parameter, and the base class
 * compares the replies. When the reply timeout ends, StartUpdate writes only the Different values
 * into the device's parameters. SafetyManager.IsUploadPending is set on entering Validation and
 * cleared on any terminal state.
 */
using System;
using System.Linq;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Views.Options.SafetyViews.Exceptions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.Transfers;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Shell;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    public class UploadDialogViewModel : TransferDialogViewModel<UploadState>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal UploadDialogViewModel(SafetyManager safetyManager)
            : base(safetyManager)
        {
            Subtitle = SR.UploadSubtitle;
        }

        protected override UploadState SuccessTransferState => UploadState.Success;

        /// <summary>
        /// Bad, Duplicate and Unknown count as errors. Unknown covers an entry that got no reply
        /// before the timeout. Same and Different are not errors.
        /// </summary>
        protected override bool IsErrorState(ParameterCompare parameter)
        {
            return parameter.State == CompareState.Bad
                || parameter.State == CompareState.Duplicate
                || parameter.State == CompareState.Unknown; // SAFE-1729 - If unknown, still counted as error
        }

        protected override UploadState UploadState => UploadState.Upload;

        protected override void CloseDialog()
        {
            // Replies are unsubscribed before the base close runs the failure path and clears the
            // list.
            if (Comms != null)
            {
                Comms.Clear();
                Comms.ParameterValueReturn -= OnParameterValueReturn;
            }

            base.CloseDialog();
        }

        internal override void Initialise()
        {
            Logger.Info("SAFETY_COMMAND: UploadDialog Opening");
            base.Initialise();

            // Without usable comms, the dialog goes straight to a failure state. The reply handler
            // is attached only when comms are available.
            if (Comms is null || HasCommsFailure)
            {
                WarningMessage = SR.TransferWarning_CommsFailed;
                ChangeState(UploadState.UpdateFailed);
                Logger.Warn("SAFETY_COMMAND: UploadDialog failed - " + WarningMessage);
            }
            else
            {
                Comms.ParameterValueReturn += OnParameterValueReturn;
                ChangeState(UploadState.Validation);
            }
        }

        protected override void UpdateStateRelatedProperties()
        {
            // Only the Upload state reports a transfer in progress. States without a case here
            // leave the subtitle and operation text as they were.
            IsTransferInProgress = CurrentDialogState == UploadState.Upload;

            switch (CurrentDialogState)
            {
                case UploadState.ValidationFailed:
                    OperationText = SR.UploadState_ValidationFailed;
                    Logger.Warn("SAFETY_COMMAND: UploadDialog - " + OperationText);
                    break;

                case UploadState.Upload:
                    Subtitle = SR.UploadSubtitle_UploadConfig;
                    OperationText = SR.UploadState_UploadInProgress;
                    break;

                case UploadState.UploadFailed:
                    OperationText = SR.UploadState_UploadFailed;
                    Logger.Warn("SAFETY_COMMAND: UploadDialog - " + OperationText);
                    break;

                case UploadState.Success:
                    Subtitle = SR.UploadSubtitle_UploadedConfig;
                    OperationText = SR.UploadState_UploadedSuccessfully;
                    break;
            }
        }

        protected override UploadState GetStateAfterUpload(bool hasErrors)
        {
            // Any error entry fails the upload. Otherwise, the Different values are applied in
            // Update.
            return hasErrors ? UploadState.UploadFailed : UploadState.Update;
        }

        protected override Action GetNewStateMethod()
        {
            Action newStateMethod;

            switch (CurrentDialogState)
            {
                case UploadState.Validation:
                    newStateMethod = StartValidation;
                    SafetyManager.IsUploadPending = true;
                    break;
                case UploadState.Upload:
                    newStateMethod = StartUpload;
                    break;
                case UploadState.Update:
                    newStateMethod = StartUpdate;
                    break;
                case UploadState.Success:
                    newStateMethod = FinishWithSuccess;
                    SafetyManager.IsUploadPending = false;
                    break;
                default:
                    // Every failure state, including UpdateFailed from Initialise, ends here and
                    // clears the pending flag.
                    newStateMethod = FinishWithFailure;
                    SafetyManager.IsUploadPending = false;
                    break;
            }

            return newStateMethod;
        }

        private void StartValidation()
        {
            // Check we are still logged in - SAFE-1860
            if (!CoerceIsLoggedIn(true))
            {
                ChangeState(UploadState.ValidationFailed);
                return;
            }

            ChangeState(UploadState.Upload);
        }

        private void StartUpload()
        {
            Logger.Debug("Starting upload");

            // The setup view is closed first so that it reloads the uploaded values when reopened.
            CloseSafetySetupView();

            ResetUploadProgress();
            // Resetting progress before populating keeps Progress at 0 if nothing is listed.
            if (!PopulateParametersToUpload(ParameterOptions.All))
            {
                WarningMessage = SR.UploadWarning_NoParametersToUpload;
                Logger.Warn("SAFETY_COMMAND: UploadDialog warning message - " + WarningMessage);
                ChangeState(UploadState.UploadFailed);
                return;
            }

            HasUploadStarted = true;

            foreach (var safetyparameter in Transfer)
            {
                // Replies arrive later through OnParameterValueReturn. The reply timeout armed by
                // PopulateParametersToUpload ends the phase.
                safetyparameter.Upload(SafetyManager.Comms);
            }
        }

        private void StartUpdate()
        {
            Logger.Debug("Starting update");

            ShowBusyCursor();

            var device = SafetyManager.SafetyOption;
            foreach (var parameter in Transfer)
            {
                // Only Different entries are written. Same entries already match the downloaded
                // value.
                if (parameter.State == CompareState.Different)
                {
                    device.Parameter(parameter.MenuNumber, parameter.ParamNumber).SetValue(parameter.UploadedValue);
                }
            }

            ShowDefaultCursor();

            // The Success state applies after the delay, so the post-upload tasks and logout below
            // run before FinishWithSuccess.
            ChangeState(UploadState.Success);

            //SAFE-2186 backup settings
            SafetyManager.PostUploadTasks();

            // Project mode - now revert to viewOnly again
            if (SafetyManager.IsProjectLoggedIn && !SafetyManager.IsModuleLoggedIn)
            {
                SafetyManager.Logout();
            }
        }

        /// <summary>
        /// Close safety setup view so that values are refreshed with the uploaded parameters
        /// </summary>
        private void CloseSafetySetupView()
        {
            // With no workspace manager registered under this key, nothing is closed.
            var workspaceManager = Core.IoC.TryGetInstance<IWorkspaceManager>(
                "Virgo.Activity.Project.WorkspaceManager");
            if (workspaceManager == null)
            {
                return;
            }

            var setupView = workspaceManager.Views.FirstOrDefault(
                v => v.AssociatedObject == SafetyManager.SafetyOption &&
                     v.ViewInfo.ViewId == "Virgo.Views.Options.SafetyViews.SafetySetup");
            if (setupView is IViewHost viewHost)
            {
                if (viewHost.HostedView is SetupMainViewModel setupViewModel)
                {
                    // User-modified flags are cleared before closing the view.
                    foreach (var parameter in setupViewModel.ViewParameters)
                    {
                        parameter.ModifiedByUser = false;
                    }
                }
            }

            // Closed whenever a matching view exists, even if it is not hosted as a setup view
            // model.
            if (setupView != null)
            {
                Logger.Debug("Closing Safety Setup because upload has finished");
                workspaceManager.CloseView(setupView.UniqueId);
            }
        }
    }
}
