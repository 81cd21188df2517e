namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.Utilities.Coding;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

    /// <summary>
    /// Command used handling safety off-loading to file
    /// </summary>
    [ExportCommand(ProjectTypeIds.Project)]
    public class UploadCommand : SafetyCommand
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Constructor
        /// </summary>
        public UploadCommand()
            : base(SR.UploadCommand_Title, "Options.SafetyViews.UploadCommand", typeof(DeviceControlCommand), SR.UploadCommand_Tooltip)
        {
        }

        /// <summary>
        /// Gets the sort index for this command within a menu group.
        /// </summary>
        public override int SortIndex { get { return 30; } }

        /// <summary>
        /// Determines whether the command can execute
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        /// <returns>Whether the command can be executed.</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            // Upload needs a configuration on the module and must not run while the module is
            // operating or testing.
            return mgr != null
                && mgr.ModuleHasConfiguration
                && !mgr.IsOperatingOrTesting
                && mgr.MinimumVersionIsSatisfied;
        }

        /// <summary>
        /// Uploads the safety configuration from the drive to the file
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: UploadCommand Starting");

            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            if (mgr == null)
            {
                Logger.Warn("SAFETY_COMMAND: UploadCommand safetyManager null - returning");
                return;
            }

            // The upload itself happens in the dialog; this command only builds and shows it.
            UploadDialogViewModel viewModel = new UploadDialogViewModel(mgr);
            this.ShowDialog(viewModel);
            Logger.Info("SAFETY_COMMAND: UploadCommand Complete");
        }
    }
}
