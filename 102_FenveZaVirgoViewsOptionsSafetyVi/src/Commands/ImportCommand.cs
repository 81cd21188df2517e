namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.Utilities.Coding;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.ImportExport;

    /// <summary>
    /// Command used handling safety loading from file
    /// </summary>
    [ExportCommand(ProjectTypeIds.Project)]
    public class ImportCommand : SafetyCommand
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Constructor
        /// </summary>
        public ImportCommand()
            : base(SR.ImportCommand_Title, "Options.SafetyViews.ImportCommand", typeof(DeviceControlCommand), SR.ImportCommand_ToolTip)
        {
        }

        /// <summary>
        /// Gets the sort index for this command within a menu group.
        /// </summary>
        public override int SortIndex { get { return 92; } }

        /// <summary>
        /// Determines whether the command can execute
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        /// <returns>Whether the command can be executed.</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            // As with export, a null manager gives null == false, which is false, so import stays
            // disabled unless the manager exists, is offline and meets the minimum version.
            return mgr?.IsOnline == false
                && mgr.MinimumVersionIsSatisfied;
        }

        /// <summary>
        /// Opens the dialog for importing the safety configuration from file
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: ImportCommand Starting");

            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            // The manager can be null at execute time even after a successful CanExecute, so this
            // is checked again.
            if (mgr == null)
            {
                Logger.Warn("SAFETY_COMMAND: ImportCommand safetyManager null - returning");
                return;
            }

            // The import itself happens in the dialog; this command only builds and shows it for
            // the current manager.
            ImportDialogViewModel viewModel = new ImportDialogViewModel(mgr);
            this.ShowDialog(viewModel);
            Logger.Info("SAFETY_COMMAND: ImportCommand Complete");
        }
    }
}
