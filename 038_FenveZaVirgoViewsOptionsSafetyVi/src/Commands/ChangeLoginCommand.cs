using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides a command for Editing Permissions and Password.
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class ChangeLoginCommand : SafetyCommand
    {
        #region Private Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeLoginCommand"/> class.
        /// </summary>
        public ChangeLoginCommand()
            : base(SR.ChangeLoginCommand_Title, "Options.SafetyViews.ChangeLoginCommand", typeof(Services.Devices.DeviceControlCommand), SR.ChangeLoginCommand_Tooltip)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating the sort index of the command.
        /// </summary>
        public override int SortIndex
        {
            get
            {
                return 80;
            }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Returns a value that indicates whether the command can execute in the given context.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>
        /// True if the command can be executed, false otherwise.
        /// </returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var safetyManager = this.GetSafetyManager(commandContext);
            if (safetyManager != null)
            {
                // Login changes need an identified module that is online, not operating or
                // testing, and of a sufficient version; a null IsIdentified blocks it.
                if (safetyManager.IsIdentified == true && safetyManager.IsOnline)
                {
                    return !safetyManager.IsOperatingOrTesting && safetyManager.MinimumVersionIsSatisfied;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Called when execution has been requested.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: ChangeLoginCommand Starting");
            var safetyManager = this.GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                Logger.Warn("SAFETY_COMMAND: ChangeLoginCommand safetyManager null - returning");
                return;
            }

            // An identified module without a login wrapper cannot have its login changed, so the
            // user is warned and no dialog opens.
            if (safetyManager.LidWrapper == null && safetyManager.IsIdentified == true)
            {
                this.ShowWarningMessage(SR.WarningMessage_IdentifiedButNoLoginFile);
                // The warning text is passed as a format argument, but the message has no
                // placeholder, so it does not appear in the log entry.
                Logger.Warn("SAFETY_COMMAND: ChangeLoginCommand unregistered but identified - ", SR.WarningMessage_IdentifiedButNoLoginFile);
                return;
            }

            // The dialog gets the manager after both checks; the login change happens inside it.
            var changeLoginDialogViewModel = new ChangeLoginDialogViewModel(safetyManager);
            this.ShowDialog(changeLoginDialogViewModel);
            Logger.Info("SAFETY_COMMAND: ChangeLoginCommand Complete");
        }

        #endregion Protected Methods
    }
}
