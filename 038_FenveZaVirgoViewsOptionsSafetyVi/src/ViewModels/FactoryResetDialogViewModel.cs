/*
 * Drives a two-step factory reset of the safety component. Construction sends the request-reset
 * command straight away, and a ResetRequested reply moves the DeviceVerifier to its
 * keypad-shown-code stage so the user can supply the keypad round-trip code. ConfirmResetCommand
 * turns that code into a confirmation code and sends the confirm command. On ResetSuccess it
 * deletes the saved login settings and logs the reset. Each step's result is mapped to a
 * WarningMessage, and either a warning or success then disables confirming through CanProceed.
 */
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages.MenuCommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels
{
    public class FactoryResetDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Ten seconds, used both as the wait for the confirm response and as the time during which
        /// comms-loss notices for this drive are suppressed.
        /// </summary>
        private const int ConfirmTimeoutMs = 10000;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private LidWrapper _lidWrapper;

        internal FactoryResetDialogViewModel(SafetyManager safetyManager) : base(safetyManager)
        {
            ConfirmResetCommand = new DelegateCommand(ConfirmReset, CanConfirmReset);

            // The subtitle is chosen by operating/testing state, and the power-cycle text is
            // appended after a space when required. For example, a component that is not operating
            // and needs a power cycle gets the not-operating text followed by the power-cycle
            // text.
            if (safetyManager.IsOperatingOrTesting)
            {
                Subtitle = Strings.SR.FactoryResetSubtitle_OperatingOrTesting;
            }
            else
            {
                Subtitle = Strings.SR.FactoryResetSubtitle_NotOperatingOrTesting;
            }


            RequiresPowerCycle = safetyManager.FactoryResetRequiresPowerCycle;

            if (RequiresPowerCycle)
            {
                Subtitle += " " + Strings.SR.FactoryResetSubtitle_RequiresPowerCycle;
            }

            Logger.Info("SAFETY_COMMAND FactoryResetDialog opening - subtitle - " + Subtitle);

            // The verifier has to exist before RequestReset runs, because a ResetRequested reply
            // sets its stage.
            DeviceVerifier = new DeviceVerifierViewModel(this);

            RequestReset();
        }

        public DelegateCommand ConfirmResetCommand { get; }

        public DeviceVerifierViewModel DeviceVerifier { get; }

        public bool RequiresPowerCycle { get; }

        internal override bool HasContinueQuestion => true;
        /// <summary>
        /// Enabled only when the base rules allow progress and the verifier reports that it can
        /// confirm.
        /// </summary>
        private bool CanConfirmReset()
        {
            if (!CanProceed())
            {
                return false;
            }

            return DeviceVerifier.CanConfirmAction();
        }

        private void ConfirmReset()
        {
            uint keypadCode = DeviceVerifier.KeypadRoundTripCode;
            CidWrapper cid;

            // Confirm reset
            uint confirmationCode = DeviceVerifier.GenerateConfirmationCode(keypadCode);
            // TryGetInstance may return null. The null-conditional call then skips the
            // suppression, and the confirm still goes ahead.
            IConnectionManager connectionManager = IoC.TryGetInstance<IConnectionManager>();

            connectionManager?.SuppressCommsLossNotification(SafetyManager.SafetyOption.ParentDrive.ConnectionSettings.Address, ConfirmTimeoutMs);
            // If the command cannot be created, the result becomes CommandResponseError. That has
            // no case of its own in GetWarningForConfirmCommand, so it yields the unknown-failure
            // warning.
            CommandResult commandResult = SafetyManager.SafetyComponent.Command(MenuCommandCode.ConfirmFactoryReset, confirmationCode, out cid, _lidWrapper);

            CommandMessageResult confirmMessageResult;
            if (commandResult == CommandResult.NoErrors)
            {
                MenuCommandRequest request = new MenuCommandRequest(MenuCommandCode.ConfirmFactoryReset, cid);
                MenuCommandResponse response = SafetyManager.ProcessRequest(request, ConfirmTimeoutMs);

                confirmMessageResult = response.MessageResult;

                // The login settings are deleted and the reset is logged only for ResetSuccess;
                // every other reply, including Success, leaves them as they are.
                if (confirmMessageResult == CommandMessageResult.ResetSuccess)
                {
                    SafetyManager.DeleteLoginSettingsFile();
                    SafetyManager.LogSuccessfulFactoryReset();
                }
            }
            else
            {
                Logger.Warn("ConfirmReset: Failed to create command because {0}", commandResult);
                confirmMessageResult = CommandMessageResult.CommandResponseError;
            }

            // Completion depends on ResetSuccess alone. Its warning is null, so a successful reset
            // ends with no warning and with confirming disabled by the completion flag.
            HasCompletedSuccessfully = confirmMessageResult == CommandMessageResult.ResetSuccess;
            WarningMessage = GetWarningForConfirmCommand(confirmMessageResult);
        }
        /// <summary>
        /// Maps the request step's result to a warning; Success and ResetRequested produce no
        /// warning.
        /// </summary>
        private string GetWarningForRequestCommand(CommandMessageResult messageResult)
        {
            switch (messageResult)
            {
                case CommandMessageResult.Timeout:
                    return Strings.SR.WarningMessage_Timeout;

                case CommandMessageResult.NotIdentified:
                    return Strings.SR.WarningMessage_NotIdentified;

                case CommandMessageResult.Success:
                case CommandMessageResult.ResetRequested:
                    return null;

                default:
                    // Before falling back to the unknown-failure text, an active login-block-full
                    // fault gets the power-cycle message instead. For example, a
                    // CommandResponseError while that fault is active shows the power-cycle
                    // warning and is not logged as an unknown result.
                    if (SafetyManager.ActiveFaultIsLoginBlockFull())
                    {
                        return Strings.SR.WarningMessage_PowerCycleBeforeFactoryReset;
                    }

                    Logger.Warn("SAFETY_COMMAND: FactoryResetDialog - No description defined for result {0} of Request Factory Reset command", messageResult);
                    return Strings.SR.WarningMessage_UnknownFailure;
            }
        }

        private string GetWarningForConfirmCommand(CommandMessageResult messageResult)
        {
            switch (messageResult)
            {
                case CommandMessageResult.IdentityFail:
                    return Strings.SR.WarningMessage_IncorrectLoginId;

                case CommandMessageResult.Timeout:
                    return Strings.SR.WarningMessage_Timeout;

                case CommandMessageResult.CodeFailure:
                    return Strings.SR.WarningMessage_IncorrectRoundTripCode;

                case CommandMessageResult.Success:
                case CommandMessageResult.ResetSuccess:
                    return null;

                default:
                    Logger.Warn("No description defined for result {0} of Confirm Factory Reset command", messageResult);
                    return Strings.SR.WarningMessage_UnknownFailure;
            }
        }

        private void RequestReset()
        {
            // Cleared before the request, so the request command receives a null wrapper.
            _lidWrapper = null;

            // Request reset
            CidWrapper cid;
            CommandResult commandResult = SafetyManager.SafetyComponent.Command(MenuCommandCode.RequestFactoryReset, out cid, _lidWrapper);
            CommandMessageResult requestMessageResult;
            if (commandResult == CommandResult.NoErrors)
            {
                MenuCommandRequest request = new MenuCommandRequest(MenuCommandCode.RequestFactoryReset, cid);
                // Unlike ConfirmReset, a null response is handled here and treated as a response
                // error, which then goes through the default case of the warning mapping.
                MenuCommandResponse response = SafetyManager.ProcessRequest(request, 1000);

                if (response == null)
                {
                    Logger.Warn("RequestReset: Failed to create process request");
                    requestMessageResult = CommandMessageResult.CommandResponseError;
                }
                else
                {
                    requestMessageResult = response.MessageResult;

                    if (requestMessageResult == CommandMessageResult.ResetRequested)
                    {
                        DeviceVerifier.VerifierStage = DeviceVerifierStage.KeypadShownCode;
                    }
                }
            }
            else
            {
                Logger.Warn("Failed to create command because {0}", commandResult);
                requestMessageResult = CommandMessageResult.CommandResponseError;
            }

            WarningMessage = GetWarningForRequestCommand(requestMessageResult);
        }
        public override void Dispose()
        {
            // The verifier is disposed before base.Dispose detaches the drive handler.
            Logger.Info("SAFETY_COMMAND FactoryResetDialog closing");
            DeviceVerifier.Dispose();

            base.Dispose();
        }

    }
}
