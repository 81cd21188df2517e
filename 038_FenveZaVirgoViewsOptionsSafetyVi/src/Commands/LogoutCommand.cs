/*
 * Logs the user out of the selected safety option and turns a failed result into a warning box.
 * The command reports itself unavailable and is enabled only while the project is logged in;
 * OnExecute calls Logout, maps its result through GetFailureReason, and shows a message only when
 * that mapping returns text.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.CommandMessages;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    [ExportCommand("Project")]
    public class LogoutCommand : SafetyCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Constructors

        public LogoutCommand()
            : base(SR.LogoutCommand_Title, "Options.SafetyViews.LogoutCommand", typeof(DeviceControlCommand), SR.LogoutCommand_Tooltip)
        {
        }

        #endregion

        #region Properties

        public override int SortIndex => 20;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Overrides the base check so the command reports unavailable for every context.
        /// </summary>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return false;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // A missing manager yields false through the null-conditional chain.
            return GetSafetyManager(commandContext)?.IsProjectLoggedIn ?? false;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: LogoutCommand Starting");
            var safetyManager = GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                Logger.Warn("SAFETY_COMMAND: LogoutCommand safetyManager null - returning");
                // Nothing is shown to the user in this case; only the log records it.
                return;
            }

            // Attempt to log the user out of the safety option.
            var result = safetyManager.Logout();

            // Get a reason for the failure.
            var failureReason = GetFailureReason(result);

            // If there is failure reason then show the message.
            if (!string.IsNullOrEmpty(failureReason))
            {
                // ShowWarningMessage logs its text too, so a failure is logged twice, once under
                // each prefix.
                ShowWarningMessage(failureReason);
                Logger.Warn("SAFETY_COMMAND: LogoutCommand failureReason - " + failureReason);
            }
            else
            {
                Logger.Info("SAFETY_COMMAND: LogoutCommand success");
            }

            Logger.Info("SAFETY_COMMAND: LogoutCommand Complete");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The logout failed. Get the failure reason.
        /// </summary>
        /// <param name="messageResult">The result of sending the logout message.</param>
        /// <returns>An error message describing the failure.</returns>
        private string GetFailureReason(CommandMessageResult messageResult)
        {
            // Success and LogoutHandled both count as success and return null; four other known
            // results map to specific messages, and any unlisted value gets the unknown-failure
            // text.
            switch (messageResult)
            {
                case CommandMessageResult.IdentityFail:
                    return SR.WarningMessage_IncorrectLoginId;
                case CommandMessageResult.IncorrectSessionId:
                    return SR.WarningMessage_IncorrectSessionId;
                case CommandMessageResult.Timeout:
                    return SR.WarningMessage_Timeout;
                case CommandMessageResult.Success:
                    return null;
                case CommandMessageResult.NotIdentified:
                    return SR.WarningMessage_NotIdentified;
                case CommandMessageResult.LogoutHandled:
                    return null;
                default:
                    return SR.WarningMessage_UnknownFailure;
            }
        }

        #endregion
    }
}
