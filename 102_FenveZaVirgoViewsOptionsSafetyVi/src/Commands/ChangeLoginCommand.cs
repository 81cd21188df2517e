/*
 * Offers a project-level command that opens the login-change dialog for the safety manager taken
 * from the command context. OnCanExecute enables it only when the manager is identified, online,
 * not operating or testing, and meets the minimum version. OnExecute fetches the manager again and
 * refuses to go on when the module is identified but has no login file. Otherwise it wraps the
 * manager in a ChangeLoginDialogViewModel and shows that dialog.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.Utilities.Coding;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

    /// <summary>
    /// Command used to change the safety login
    /// </summary>
    [ExportCommand(ProjectTypeIds.Project)]
    public class ChangeLoginCommand : SafetyCommand
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public ChangeLoginCommand()
            : base(SR.ChangeLoginCommand_Title, "Options.SafetyViews.ChangeLoginCommand", typeof(DeviceControlCommand), SR.ChangeLoginCommand_Tooltip)
        {
        }

        /// <summary>
        /// Orders this command against its siblings in the same menu group, such as ImportCommand
        /// at 92 and ExportCommand at 93.
        /// </summary>
        public override int SortIndex => 80;

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            // IsIdentified is compared with true, so a null (unknown) identification state keeps
            // the command disabled, just like false.
            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);

            // Enable even if no load file was provided, which will result in identify from drive
            return mgr != null
                   && mgr.IsIdentified == true
                   && mgr.IsOnline
                   && !mgr.IsOperatingOrTesting
                   && mgr.MinimumVersionIsSatisfied;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: ChangeLoginCommand Starting");

            // The manager is looked up again rather than kept from OnCanExecute, so a null here
            // only logs and returns without showing anything.
            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            if (mgr == null)
            {
                Logger.Warn("SAFETY_COMMAND: ChangeLoginCommand safetyManager null - returning");
                return;
            }

            // Both parts must hold: a null LidWrapper with IsIdentified false or null still goes
            // on to the dialog, and only the identified case is stopped.
            if (mgr.LidWrapper == null && mgr.IsIdentified == true)
            {
                // Unregistered, but identified (login token only) - Prevent user from accidentally WIPING OUT that login token
                this.ShowWarningMessage(SR.WarningMessage_IdentifiedButNoLoginFile);
                Logger.Warn("SAFETY_COMMAND: ChangeLoginCommand unregistered but identified - ", SR.WarningMessage_IdentifiedButNoLoginFile);
                return;
            }

            // The view model receives the same manager instance that passed the checks above.
            ChangeLoginDialogViewModel viewModel = new ChangeLoginDialogViewModel(mgr);
            this.ShowDialog(viewModel);
            Logger.Info("SAFETY_COMMAND: ChangeLoginCommand Complete");
        }
    }
}
