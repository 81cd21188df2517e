using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides a command to Upload configuration from the Safety Option
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class UploadCommand : SafetyCommand
    {
        #region Private Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadCommand"/> class.
        /// </summary>
        public UploadCommand()
            : base(SR.UploadCommand_Title, "Options.SafetyViews.UploadCommand", typeof(Services.Devices.DeviceControlCommand), SR.UploadCommand_Tooltip)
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
                return 30;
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
            // Upload needs a configuration on the module and a module that is neither operating
            // nor testing.
            return safetyManager != null &&
                   safetyManager.ModuleHasConfiguration &&
                   !safetyManager.IsOperatingOrTesting &&
                   safetyManager.MinimumVersionIsSatisfied;
        }

        /// <summary>
        /// Called when execution has been requested.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: UploadCommand Starting");
            var safetyManager = this.GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                Logger.Warn("SAFETY_COMMAND: UploadCommand safetyManager null - returning");
                return;
            }

            // The dialog performs the upload with the manager that passed the null check.
            var uploadDialogViewModel = new UploadDialogViewModel(safetyManager);
            this.ShowDialog(uploadDialogViewModel);
            Logger.Info("SAFETY_COMMAND: UploadCommand Complete");
        }

        #endregion Protected Methods
    }
}
