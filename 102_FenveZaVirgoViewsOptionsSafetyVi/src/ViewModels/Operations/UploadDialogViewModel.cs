using System;
using FenveZa.Core;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Transfers;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Compare;
using System.Linq;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    /// <summary>
    /// Shows a list of the parameters being transferred, and their state.
    /// * In Validation, validating module, project and safety
    /// * In Upload, verify project and safety configuration, then upload safety parameters to the module
    /// * In Update, download safety and project parameters from the module to re-sync
    /// </summary>
    public class UploadDialogViewModel : TransferDialogViewModel<UploadState>
    {
        static private readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Creates a relevant instance of the UploadDialogViewModel class.
        /// </summary>
        /// <param name="safetyManager">The SafetyManager instance.</param>
        internal UploadDialogViewModel(SafetyManager safetyManager) 
            : base(safetyManager)
        {     
            Subtitle = SR.UploadSubtitle;
        }

        /// <summary>
        /// Get the state to change to when the UploadState.Success state is reached
        /// </summary>
        /// <value>The success state.</value>
        protected override UploadState SuccessTransferState { get { return UploadState.Success; } }

        /// <summary>
        /// Determines whether the specified parameter compare is in an error state
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Whether the specified parameter compare is an error state</returns>
        protected override bool IsErrorState(ParameterCompare parameter)
        {
            return parameter.State == CompareState.Bad || parameter.State == CompareState.Duplicate
                    || parameter.State == CompareState.Unknown;
        }

        /// <summary>
        /// Gets the Upload state.
        /// </summary>
        protected override UploadState UploadState
        {
            get { return UploadState.Upload; }
        }

        /// <summary>
        /// Override to close tasks on closing.
        /// </summary>
        protected override void CloseDialog()
        {
            if (Comms != null)
            {
                // The event is unhooked before the base close so no late reply reaches
                // OnParameterValueReturn after the transfer list is cleared.
                Comms.Clear();
                Comms.ParameterValueReturn -= OnParameterValueReturn;
            }

            base.CloseDialog();
        }

        #region Overrides

        /// <summary>
        /// Initialises the UploadDialogViewModel
        /// </summary>
        internal override void Initialise()
        {
            Logger.Info("SAFETY_COMMAND: UploadDialog Opening");
            base.Initialise();

            // Without communications the dialog goes straight to UpdateFailed, which
            // GetNewStateMethod maps to FinishWithFailure.
            if (Comms == null || HasCommsFailure)
            {
                WarningMessage = SR.TransferWarning_CommsFailed;
                ChangeState(UploadState.UpdateFailed);
                Logger.Warn("SAFETY_COMMAND: UploadDialog failed - " + WarningMessage);
                return;
            }

            Comms.ParameterValueReturn += OnParameterValueReturn;

            ChangeState(UploadState.Validation);
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Updates the state related properties.
        /// </summary>
        protected override void UpdateStateRelatedProperties()
        {
            // Only the Upload state counts as a transfer in progress; Validation and Update do
            // not.
            IsTransferInProgress = CurrentDialogState == UploadState.Upload;

            switch (CurrentDialogState)
            {
                case UploadState.Upload:
                    Subtitle = SR.UploadSubtitle_UploadConfig;
                    OperationText = SR.UploadState_UploadInProgress;
                    break;
                case UploadState.Success:
                    Subtitle = SR.UploadSubtitle_UploadedConfig;
                    OperationText = SR.UploadState_UploadedSuccessfully;
                    break;
                case UploadState.ValidationFailed:
                    OperationText = SR.UploadState_ValidationFailed;
                    Logger.Warn("SAFETY_COMMAND: UploadDialog - " + OperationText);
                    break;
                case UploadState.UploadFailed:
                    OperationText = SR.UploadState_UploadFailed;
                    Logger.Warn("SAFETY_COMMAND: UploadDialog - " + OperationText);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Gets the state to move to once the upload has finished.
        /// </summary>
        /// <param name="hasErrors">Whether the upload has finished with errors</param>
        /// <returns>The new state</returns>
        protected override UploadState GetStateAfterUpload(bool hasErrors)
        {
            // A successful upload goes to Update, not Success; Success is reached only after the
            // project values have been written.
            return 
                hasErrors
                ? UploadState.UploadFailed
                : UploadState.Update;
        }

        /// <summary>
        /// Gets the new state method.
        /// </summary>
        /// <returns>An Action</returns>
        protected override Action GetNewStateMethod()
        {
            Action methodToRun;
            switch (CurrentDialogState)
            {
                case UploadState.Validation:
                    methodToRun = StartValidation;
                    break;

                case UploadState.Upload:
                    methodToRun = StartUpload;
                    break;

                case UploadState.Update:
                    methodToRun = StartUpdate;
                    break;

                case UploadState.Success:
                    methodToRun = FinishWithSuccess;
                    break;

                default:
                    methodToRun = FinishWithFailure;
                    break;
            }

            return methodToRun;
        }

        /// <summary>
        /// Starts the validation.
        /// </summary>
        private void StartValidation()
        {
            if (!CoerceIsLoggedIn(true))
            {
                ChangeState(UploadState.ValidationFailed);
                return;
            }

            ChangeState(UploadState.Upload);
        }

        /// <summary>
        /// Starts the upload.
        /// </summary>
        private void StartUpload()
        {
            Logger.Debug("Starting upload");

            CloseSafetySetupView();

            ResetUploadProgress();

            // Every visible parameter is read back, not only writeable ones.
            if (!PopulateParametersToUpload(ParameterOptions.All))
            {
                WarningMessage = SR.UploadWarning_NoParametersToUpload;
                Logger.Warn("SAFETY_COMMAND: UploadDialog warning message - " + WarningMessage);
                ChangeState(UploadState.UploadFailed);
                return;
            }

            // Requests are sent in identifier order; replies may arrive in any order and are
            // matched by menu and parameter number.
            HasUploadStarted = true;
            foreach (var p in Transfer)
            {
                p.Upload(SafetyManager.Comms);
            }
        }

        /// <summary>
        /// Starts the update.
        /// </summary>
        private void StartUpdate()
        {
            Logger.Debug("Starting update");
            ShowBusyCursor();

            // Set the values of the actual device parameters in the Save in Module list
            var project = SafetyManager.SafetyOption;

            foreach (var p in Transfer)
            {
                // Every parameter reaching here had a good reply, as any Unknown, Bad or Duplicate
                // entry would have failed the upload; Different values are still copied.
                project.Parameter(p.MenuNumber, p.ParamNumber).SetValue(p.UploadedValue);
            }
            ShowDefaultCursor();

            // The state change is deferred by the timer, so PostUploadTasks and the logout below
            // run before FinishWithSuccess.
            ChangeState(UploadState.Success);

            SafetyManager.PostUploadTasks();

            // Logout of the safety module only if we're not trying to login to the project as well.
            if (SafetyManager.IsProjectLoggedIn && !SafetyManager.IsModuleLoggedIn)
            {
                SafetyManager.Logout();
            }
        }

        private void CloseSafetySetupView()
        {
            // Close the Safety Setup view
            var workspaceManager = IoC.TryGetInstance<IWorkspaceManager>("Virgo.Activity.Project.WorkspaceManager");
            if (workspaceManager != null)
            {
                var setupView = workspaceManager.Views.FirstOrDefault(v => (v.AssociatedObject == SafetyManager.SafetyOption)
                    && (v.ViewInfo.ViewId == "Virgo.Views.Options.SafetyViews.SafetySetup"));
                if (setupView != null)
                {
                    var viewHost = (setupView as IViewHost);
                    if (viewHost != null)
                    {
                        var setupViewModel = (viewHost.HostedView) as ViewModels.Setup.SetupMainViewModel;
                        if (setupViewModel != null)
                        {
                            // Reset ModifiedByUser, so closing this seconded Safety Setup instance doesn't prompt the confirmation dialog
                            foreach (IParameter parameter in setupViewModel.ViewParameters)
                            {
                                parameter.ModifiedByUser = false;
                            }
                        }
                    }
                    Logger.Debug("Closing Safety Setup because upload has finished");
                    workspaceManager.CloseView(setupView.UniqueId);
                }
            }
        }
        #endregion
    }
}
