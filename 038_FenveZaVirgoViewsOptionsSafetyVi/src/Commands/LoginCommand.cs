/*
 * Chooses and shows the right login, register or identify dialog for a safety option. The command
 * reports itself unavailable but is enabled while the project is not logged in; OnExecute takes
 * the project-only flag from a LoginCommandContext and calls Execute, whose choice rests on
 * whether a login file with a nonzero block ID exists and on the three-state IsIdentified. When a
 * dialog changes the identified state mid-flow, Execute returns true and OnExecute runs it once
 * more so the matching dialog opens.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    [ExportCommand("Project")]
    public class LoginCommand : SafetyCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Constructors

        public LoginCommand()
            : base(SR.LoginCommand_Title, "Options.SafetyViews.LoginCommand", typeof(DeviceControlCommand), SR.LoginCommand_Tooltip)
        {
        }

        #endregion

        #region Properties

        public override int SortIndex => 10;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Overrides SafetyCommand's check, so the command reports unavailable for every context.
        /// </summary>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return false;
        }

        /// <summary>
        /// Unlike the base check, this ignores identified, online and version state; it needs only
        /// a manager and a project not yet logged in.
        /// </summary>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var safetyManager = GetSafetyManager(commandContext);

            if (safetyManager == null)
            {
                return false;
            }

            return !safetyManager.IsProjectLoggedIn;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: LoginCommand Starting");
            var safetyManager = GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                Logger.Warn("SAFETY_COMMAND: LoginCommand safetyManager null - returning");
                return;
            }

            var projectOnlyLogin = false;
            // Any other context type leaves projectOnlyLogin false.
            if (commandContext is LoginCommandContext)
            {
                projectOnlyLogin = ((LoginCommandContext) commandContext).LoginProjectOnly;
            }

            // The second call's result is discarded, so at most two passes run.
            var attemptMinimumCommsVersionLogin = Execute(safetyManager, projectOnlyLogin);
            if (attemptMinimumCommsVersionLogin)
            {
                Logger.Info("SAFETY_COMMAND: LoginCommand - Re-checking the login state in order determine whether a different dialog needs to be opened");
                Execute(safetyManager, projectOnlyLogin);
            }

            Logger.Info("SAFETY_COMMAND: LoginCommand Complete");
        }

        #endregion

        #region Private Methods

        private bool Execute(SafetyManager safetyManager, bool projectOnlyLogin)
        {
            var result = false;
            // A login file counts as present only when the wrapper exists and its BlockId is
            // nonzero; otherwise the register branches run.
            if (safetyManager.LidWrapper != null && safetyManager.LidWrapper.BlockId != 0)
            {
                // With a login file, unknown (null) and true identification both open the plain
                // login dialog; false opens login-and-identify.
                if (safetyManager.IsIdentified == null)
                {
                    ShowLogin(safetyManager, projectOnlyLogin);
                }
                else if (safetyManager.IsIdentified.Value)
                {
                    ShowLogin(safetyManager, projectOnlyLogin);
                    // If the option has been replaced login will blank IsIdentified and return false.
                    if (safetyManager.IsIdentified == false)
                    {
                        // Trace: IsIdentified is true before ShowLogin and false after it; the
                        // second pass, with the login file still present, opens
                        // login-and-identify.
                        result = true;
                    }
                }
                else
                {
                    ShowLoginIdentify(safetyManager);
                }
            }
            else
            {
                if (safetyManager.IsIdentified == null)
                {
                    ShowRegister(safetyManager, projectOnlyLogin);
                }
                else if (safetyManager.IsIdentified.Value)
                {
                    // Identified but no login file: only a project-only login can go on, through
                    // the register dialog; a full login shows a warning instead.
                    if (projectOnlyLogin)
                    {
                        ShowRegister(safetyManager, true);
                    }
                    else
                    {
                        Logger.Warn("SAFETY_COMMAND: LoginCommand - " + SR.WarningMessage_IdentifiedButNoLoginFile);
                        ShowWarningMessage(SR.WarningMessage_IdentifiedButNoLoginFile);
                    }
                }
                else
                {
                    ShowRegisterIdentify(safetyManager);
                    // If the option has been replaced login will blank IsIdentified and return false.
                    if (safetyManager.LidWrapper == null && safetyManager.IsIdentified == true)
                    {
                        // Asks for a second pass when the dialog cleared the login wrapper and
                        // left the option identified; that pass opens the register dialog or the
                        // warning, depending on projectOnlyLogin.
                        result = true;
                    }
                }
            }

            return result;
        }

        private void ShowLogin(SafetyManager safetyManager, bool projectOnlyLogin)
        {
            // Evaluation is stopped first only when online and operating or testing; otherwise the
            // dialog opens directly.
            if (safetyManager.IsOnline && safetyManager.IsOperatingOrTesting)
            {
                // The mode is read after this stop request, so the dialog opens only if the device
                // is idle by then.
                safetyManager.ExecuteStopMSFEvaluationCommand();
                // If the safety device is not in idle state the login should not proceed.
                if (safetyManager.SafetyMode != SafetyMode.Idle)
                {
                    return;
                }
            }

            // Assume the option has already been identified, and just log in.
            Logger.Info("SAFETY_COMMAND: LoginCommand - Logging in to the safety option module");
            var viewModel = new LoginDialogViewModel(safetyManager) {ProjectOnlyLogin = projectOnlyLogin};
            // The window is titled with the command's own Text.
            ShowDialog(viewModel);
        }

        private void ShowRegisterIdentify(SafetyManager safetyManager)
        {
            // Assume that the option has not been identified, so register, then identify. There
            // is no option to just register because identifying requires no password.
            Logger.Info("SAFETY_COMMAND: LoginCommand - Registering offline login and identifying the safety option module");
            var viewModel = new RegisterIdentifyDialogViewModel(safetyManager);
            ShowDialog(viewModel, SR.LoginCommand_RegisterLoginIdentifyTitle);
        }

        private void ShowLoginIdentify(SafetyManager safetyManager)
        {
            var viewModel = new LoginIdentifyDialogViewModel(safetyManager);
            // The same view model is used either way; only the window title differs.
            if (safetyManager.IsProjectLoggedIn)
            {
                // The safety project is already logged in, so just identify the option.
                Logger.Info("SAFETY_COMMAND: LoginCommand - Identifying the safety option module");
                ShowDialog(viewModel, SR.LoginCommand_IdentifyTitle);
            }
            else
            {
                // Otherwise log in as well.
                Logger.Info("SAFETY_COMMAND: LoginCommand - Logging in to and identifying the safety option module");
                ShowDialog(viewModel, SR.LoginCommand_LoginIdentifyTitle);
            }
        }

        private void ShowRegister(SafetyManager safetyManager, bool projectOnlyLogin)
        {
            // Assume the option has not been identified, so register, then just log in.
            Logger.Info("SAFETY_COMMAND: LoginCommand - Registering offline login for the safety option module then logging in to it");
            // Titled with the register-and-login string instead of Text.
            var viewModel = new RegisterDialogViewModel(safetyManager) {ProjectOnlyLogin = projectOnlyLogin};
            ShowDialog(viewModel, SR.LoginCommand_RegisterLoginTitle);
        }

        #endregion
    }
}
