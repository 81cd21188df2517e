using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.ImportExport;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides a command for Importing a safety set up from file into the current safety configuration
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class ImportCommand : SafetyCommand
    {
        #region Private Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportCommand"/> class.
        /// </summary>
        public ImportCommand()
            : base(SR.ImportCommand_Title, "Options.SafetyViews.ImportCommand", typeof(Services.Devices.DeviceControlCommand), SR.ImportCommand_ToolTip)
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
                // Shares sort index 92 with SistemaUtilityCommand; their relative order is not
                // fixed by this value.
                return 92;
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
            // The manager comes from the command context and may be null when the context has no
            // safety option.
            var safetyManager = this.GetSafetyManager(commandContext);
            // Enabled only when a safety manager exists and is offline; a null manager makes the
            // left side null, which is not equal to false, so the command stays disabled.
            return safetyManager?.IsOnline == false &&
                   safetyManager.MinimumVersionIsSatisfied;
        }

        /// <summary>
        /// Called when execution has been requested.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: ImportCommand Starting");
            // Execution repeats the null check because it can be invoked without a fresh
            // CanExecute evaluation.
            var safetyManager = this.GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                Logger.Warn("SAFETY_COMMAND: ImportCommand safetyManager null - returning");
                return;
            }

            // The dialog gets the same manager that passed the null check; the import itself
            // happens inside the dialog, not in this command.
            var importDialogViewModel = new ImportDialogViewModel(safetyManager);
            this.ShowDialog(importDialogViewModel);
            Logger.Info("SAFETY_COMMAND: ImportCommand Complete");
        }

        #endregion Protected Methods
    }
}
