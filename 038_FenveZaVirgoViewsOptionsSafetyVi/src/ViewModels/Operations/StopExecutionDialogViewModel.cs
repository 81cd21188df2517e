/*
 * Runs a two-step stop command, guarded by a login and a device identity check. RequestStop first
 * logs in through InitialiseAccess, unless the project is already logged in. It then sends
 * StopMSFEvaluation with uint.MaxValue, and a StopRequested reply moves DeviceVerifier to
 * KeypadShownCode. Once the device is verified, ConfirmStop sends StopMSFEvaluation again with a
 * code derived from the keypad round-trip code; on success it may log in, then it closes the
 * dialog. Dispose hands cleanup to DeviceVerifier, which restores the keypad security setting.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.Views.Options.SafetyUtilities;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    public class StopExecutionDialogViewModel : DialogViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Filled by InitialiseAccess in RequestStop and reused by ConfirmStop. When the project is
        /// already logged in it is never assigned and stays null.
        /// </summary>
        private LidWrapper _lidWrapper;

        internal StopExecutionDialogViewModel(SafetyManager safetyManager)
            : base(safetyManager)
        {
            Logger.Info("SAFETY_COMMAND: StopExecutionDialog Opening");

            RequestStopCommand = new DelegateCommand(RequestStop, CanRequestStop);
            ConfirmStopCommand = new DelegateCommand(ConfirmStop, CanConfirmStop);

            LoginInputter = new LoginInputterViewModel(safetyManager.LoginSettingsManager.Username);
            // Passes this dialog so the verifier can read its SafetyManager and HasCommsFailure.
            DeviceVerifier = new DeviceVerifierViewModel(this);

            Subtitle = SR.StopExecutionDialogSubtitle;
            // Read once at construction, so a login made later does not change which path
            // RequestStop takes.
            IsAlreadyLoggedIn = safetyManager.IsProjectLoggedIn;
        }

        public DelegateCommand RequestStopCommand { get; }

        public DelegateCommand ConfirmStopCommand { get; }

        public LoginInputterViewModel LoginInputter { get; }

        public DeviceVerifierViewModel DeviceVerifier { get; }

        public bool IsAlreadyLoggedIn { get; }

        /// <summary>
        /// Consulted only after a successful confirm, and only when the project was not already
        /// logged in.
        /// </summary>
        public bool LoginAfterStop { get; set; } = true;

        internal override bool HasContinueQuestion => false;

        /// <summary>
        /// Requesting is allowed only while the verifier is still at Initial, so the request cannot
        /// be sent again once a code is shown. Without an existing login, the login form must also
        /// be submittable.
        /// </summary>
        private bool CanRequestStop()
        {
            return !HasCommsFailure && DeviceVerifier.CanRequestAction() && (IsAlreadyLoggedIn || LoginInputter.CanSubmit());
        }

        /// <summary>
        /// The base CanProceed check must pass before the verified stage is even looked at.
        /// </summary>
        private bool CanConfirmStop()
        {
            if (!CanProceed())
            {
                return false;
            }

            return DeviceVerifier.CanConfirmAction();
        }

        private void ConfirmStop()
        {
            // The code is read from the device now, not taken from what the user typed. For
            // example, a keypad code of 5 is sent as 65530.
            uint roundTripCode = DeviceVerifier.KeypadRoundTripCode;
            uint confirmationCode = DeviceVerifier.GenerateConfirmationCode(roundTripCode);
            var result = SafetyManager.StopMSFEvaluation(_lidWrapper, confirmationCode);
            // Only Success closes the dialog. ResetSuccess clears the warning but leaves
            // HasCompletedSuccessfully false, so the dialog stays open.
            HasCompletedSuccessfully = result == CommandMessages.CommandMessageResult.Success;
            WarningMessage = GetWarningForConfirmCommand(result);

            if (HasCompletedSuccessfully)
            {
                // Because of short-circuit order, AuthenticateLocally (and its warning) runs only
                // when a login is wanted. A failed local check skips Login, but the dialog still
                // closes.
                if (!IsAlreadyLoggedIn && LoginAfterStop
                                       && SafetyManager.AuthenticateLocally(LoginInputter))
                {
                    SafetyManager.Login(false);
                }

                CloseDialog();
            }
        }

        /// <summary>
        /// StopRequested is the expected reply to the request and, like Success, gives no warning.
        /// Unlisted results are logged and shown as an unknown failure.
        /// </summary>
        private string GetWarningForRequestCommand(CommandMessages.CommandMessageResult messageResult)
        {
            switch (messageResult)
            {
                case CommandMessages.CommandMessageResult.Timeout:
                    Logger.Warn($"SAFETY_COMMAND: StopExecutionDialog - {SR.WarningMessage_Timeout}");
                    return SR.WarningMessage_Timeout;

                case CommandMessages.CommandMessageResult.NotIdentified:
                    Logger.Warn($"SAFETY_COMMAND: StopExecutionDialog - {SR.WarningMessage_NotIdentified}");
                    return SR.WarningMessage_NotIdentified;

                case CommandMessages.CommandMessageResult.IdentityFail:
                    Logger.Warn($"SAFETY_COMMAND: StopExecutionDialog - {SR.WarningMessage_IncorrectLoginId}");
                    return SR.WarningMessage_IncorrectLoginId;

                case CommandMessages.CommandMessageResult.StopRequested:
                case CommandMessages.CommandMessageResult.Success:
                    return null;

                default:
                    Logger.Warn("No description defined for result {0} of Stop command", messageResult);
                    return SR.WarningMessage_UnknownFailure;
            }
        }

        /// <summary>
        /// There is no NotIdentified case here, so that result gets the unknown-failure message.
        /// CodeFailure maps to the round-trip code warning.
        /// </summary>
        private string GetWarningForConfirmCommand(CommandMessages.CommandMessageResult messageResult)
        {
            switch (messageResult)
            {
                case CommandMessages.CommandMessageResult.Timeout:
                    Logger.Warn($"SAFETY_COMMAND: StopExecutionDialog - {SR.WarningMessage_Timeout}");
                    return SR.WarningMessage_Timeout;

                case CommandMessages.CommandMessageResult.IdentityFail:
                    Logger.Warn($"SAFETY_COMMAND: StopExecutionDialog - {SR.WarningMessage_IncorrectLoginId}");
                    return SR.WarningMessage_IncorrectLoginId;

                case CommandMessages.CommandMessageResult.CodeFailure:
                    Logger.Warn($"SAFETY_COMMAND: StopExecutionDialog - {SR.WarningMessage_IncorrectRoundTripCode}");
                    return SR.WarningMessage_IncorrectRoundTripCode;

                case CommandMessages.CommandMessageResult.Success:
                case CommandMessages.CommandMessageResult.ResetSuccess:
                    return null;

                default:
                    Logger.Warn("No description defined for result {0} of Confirm Stop command", messageResult);
                    return SR.WarningMessage_UnknownFailure;
            }
        }

        /// <summary>
        /// The method returns silently if the login cannot be submitted or InitialiseAccess fails.
        /// In that case no command is sent and WarningMessage is left unchanged.
        /// </summary>
        private void RequestStop()
        {
            if (!IsAlreadyLoggedIn)
            {
                if (!LoginInputter.CanSubmit())
                {
                    return;
                }

                var basicLogin = LoginInputter.CreateBasicLogin();

                if (SafetyManager.SafetyComponent.InitialiseAccess(ref _lidWrapper, basicLogin) != SafetyUtilities.Results.InitialiseAccessResult.NoErrors)
                {
                    return;
                }
            }

            // uint.MaxValue is the code sent at the request step. The code from
            // GenerateConfirmationCode is used only in ConfirmStop.
            var messageResult = SafetyManager.StopMSFEvaluation(_lidWrapper, uint.MaxValue);

            if (messageResult == CommandMessages.CommandMessageResult.StopRequested)
            {
                // Entering this stage makes the verifier write the keypad security parameter, and
                // from then on CanRequestStop is false.
                DeviceVerifier.VerifierStage = DeviceVerifierStage.KeypadShownCode;
            }

            // Assigned on every path that reaches here, so a StopRequested reply also clears any
            // earlier warning.
            WarningMessage = GetWarningForRequestCommand(messageResult);
        }

        public override void Dispose()
        {
            // Disposing DeviceVerifier restores the security parameter that was changed on
            // entering KeypadShownCode, whether or not the stop was confirmed.
            Logger.Info("SAFETY_COMMAND: StopExecutionDialog Closing");

            // Cleanup DeviceVerifier when dialog is closed
            DeviceVerifier.Dispose();

            base.Dispose();
        }
    }
}
