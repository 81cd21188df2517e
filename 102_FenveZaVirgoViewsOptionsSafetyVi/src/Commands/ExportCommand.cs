namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.Utilities.Coding;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.ImportExport;

    /// <summary>
    /// Command used handling safety off-loading to file
    /// </summary>
    [ExportCommand(ProjectTypeIds.Project)]
    public class ExportCommand : SafetyCommand
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Constructor
        /// </summary>
        public ExportCommand()
            : base(SR.ExportCommand_Title, "Options.SafetyViews.ExportCommand", typeof(DeviceControlCommand), SR.ExportCommand_ToolTip)
        {
        }

        /// <summary>
        /// Gets the sort index for this command within a menu group.
        /// </summary>
        public override int SortIndex { get { return 93; } }

        /// <summary>
        /// Determines whether the command can execute
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        /// <returns>Whether the command can be executed.</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            // A null manager makes the null-conditional yield null, and null == false is false, so
            // the command stays disabled. Export is allowed only while offline and on a supported
            // module version.
            return mgr?.IsOnline == false
                && mgr.MinimumVersionIsSatisfied;
        }

        /// <summary>
        /// Opens the dialog for exporting the safety configuration to file
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: ExportCommand Starting");

            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            // OnExecute can be reached without a fresh OnCanExecute, so the manager is checked
            // again here.
            if (mgr == null)
            {
                Logger.Warn("SAFETY_COMMAND: ExportCommand safetyManager null - returning");
                return;
            }

            // The dialog does the export itself; this command only opens it for the current
            // manager.
            ExportDialogViewModel viewModel = new ExportDialogViewModel(mgr);
            this.ShowDialog(viewModel);
            Logger.Info("SAFETY_COMMAND: ExportCommand Complete");
        }
    }
}
