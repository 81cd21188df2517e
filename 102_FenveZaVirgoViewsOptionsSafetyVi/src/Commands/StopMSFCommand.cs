/*
 * Offers a project-level command that opens the stop-execution dialog for the context's safety
 * manager. It is enabled only while the manager is identified and operating or testing; unlike the
 * other commands here, it does not check for online state or minimum version. Executing fetches
 * the manager again, logs and returns if it is null, and otherwise shows a
 * StopExecutionDialogViewModel built on it.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.Utilities.Coding;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

    /// <summary>
    /// Command used to stop the safety execution
    /// </summary>
    [ExportCommand(ProjectTypeIds.Project)]
    public class StopMSFCommand : SafetyCommand
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public StopMSFCommand()
            : base(SR.StopExecutionCommand_Title, "Options.SafetyViews.StopMSFCommand", typeof(DeviceControlCommand), SR.StopExecutionCommand_Tooltip)
        {
        }

        /// <summary>
        /// 51 places this command right after SignoffCommand at 50 in the same menu group.
        /// </summary>
        public override int SortIndex => 51;

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            // IsIdentified must be exactly true; false or null disables the command whatever the
            // operating state.
            if (mgr != null && mgr.IsIdentified == true)
            {
                return mgr.IsOperatingOrTesting;
            }

            return false;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: StopMSFCommand Starting");

            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            if (mgr == null)
            {
                Logger.Warn("SAFETY_COMMAND: StopMSFCommand safetyManager null - returning");
                return;
            }

            // The dialog gets the manager instance directly; this command changes no state itself.
            StopExecutionDialogViewModel viewModel = new StopExecutionDialogViewModel(mgr);
            this.ShowDialog(viewModel);
            Logger.Info("SAFETY_COMMAND: StopMSFCommand Complete");
        }
    }
}
