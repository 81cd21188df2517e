namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using FenveZa.ActivityShell.Commands;
    using FenveZa.ActivityShell.Contracts.UI;
    using FenveZa.ActivityShell.Utilities.Coding;
    using FenveZa.Services.Devices;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;

    /// <summary>
    /// Command used to sign off the verified safety configuration
    /// </summary>
    [ExportCommand(ProjectTypeIds.Project)]
    public class SignoffCommand : SafetyCommand
    {
        /// <summary>
        /// Exposed internally so other code can refer to this command by id.
        /// </summary>
        internal const string CommandId = "Options.SafetyViews.SignoffCommand";

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Constructor
        /// </summary>
        public SignoffCommand()
            : base(SR.SignoffCommand_Title, CommandId, typeof(DeviceControlCommand), SR.SignoffCommand_Tooltip)
        {
        }

        /// <summary>
        /// Gets the sort index for this command within a menu group.
        /// </summary>
        public override int SortIndex  { get { return 50; } }

        /// <summary>
        /// Whether the command can execute
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        /// <returns>Whether the command can be executed</returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            if (mgr == null)
            {
                return false;
            }

            // IsIdentified is compared with true, so an unknown (null) identification also
            // disables sign-off.
            if (mgr.IsIdentified == true
                && mgr.IsOnline
                && mgr.SafetyState == SafetyViews.State.SafetyState.Standby
                && mgr.MinimumVersionIsSatisfied)
            {
                // Check for Signature mismatch or incomplete data
                return mgr.OfflineConfigurationSignature == mgr.OnlineConfigurationSignature
                    && ulong.TryParse(mgr.SafetyOption.GetPropertyValue("Safety.VerifiedSignature", "0"), out ulong offlineSignature)
                    && offlineSignature == mgr.OfflineConfigurationSignature
                    && bool.TryParse(mgr.SafetyOption.GetPropertyValue("Safety.VerificationSuccessful", bool.FalseString), out bool verified)
                    && verified;
            }

            return false;
        }

        /// <summary>
        /// Opens the sign-off dialog
        /// </summary>
        /// <param name="commandContext">Information about the command currently being executed</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: SignoffCommand Starting");

            SafetyViews.State.SafetyManager mgr = this.GetSafetyManager(commandContext);
            if (mgr == null)
            {
                Logger.Warn("SAFETY_COMMAND: SignoffCommand safetyManager null - returning");
                return;
            }

            // The sign-off itself happens in the dialog; this command only opens it.
            SignoffDialogViewModel viewModel = new SignoffDialogViewModel(mgr);
            this.ShowDialog(viewModel);
            Logger.Info("SAFETY_COMMAND: SignoffCommand Complete");
        }
    }
}
