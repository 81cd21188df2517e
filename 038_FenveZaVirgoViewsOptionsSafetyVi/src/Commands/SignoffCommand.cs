using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides a command to Export the Safety Signoff sheet from the current safety configuration.
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class SignoffCommand : SafetyCommand
    {
        #region Internal Fields

        internal const string CommandId = "Options.SafetyViews.SignoffCommand";

        #endregion Internal Fields

        #region Private Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SignoffCommand"/> class.
        /// </summary>
        public SignoffCommand()
            : base(SR.SignoffCommand_Title, "Options.SafetyViews.SignoffCommand", typeof(Services.Devices.DeviceControlCommand), SR.SignoffCommand_Tooltip)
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
                return 50;
            }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Returns a value that indicates whether the command can execute in the given context.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified command context; otherwise, <c>false</c>.
        /// </returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var safetyManager = this.GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                return false;
            }

            // Sign-off needs an identified online module in standby whose offline and online
            // signatures match and equal the stored verified signature, and whose verification
            // flag is true.
            return safetyManager.IsIdentified == true && safetyManager.IsOnline && 
                safetyManager.SafetyState == SafetyState.Standby && safetyManager.MinimumVersionIsSatisfied
                && safetyManager.OfflineConfigurationSignature == safetyManager.OnlineConfigurationSignature
                && ulong.TryParse(safetyManager.SafetyOption.GetPropertyValue("Safety.VerifiedSignature", "0"), out var verifiedSig)
                && verifiedSig == safetyManager.OfflineConfigurationSignature
                && bool.TryParse(safetyManager.SafetyOption.GetPropertyValue("Safety.VerificationSuccessful", bool.FalseString), out var verificationSuccessful)
                && verificationSuccessful;
        }

        /// <summary>
        /// Called when execution has been requested.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: SignoffCommand Starting");
            var safetyManager = this.GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                Logger.Warn("SAFETY_COMMAND: SignoffCommand safetyManager null - returning");
                return;
            }

            // The dialog receives the manager that passed the null check; the sign-off work is
            // done inside it.
            var signoffDialogViewModel = new SignoffDialogViewModel(safetyManager);
            this.ShowDialog(signoffDialogViewModel);
            Logger.Info("SAFETY_COMMAND: SignoffCommand Complete");
        }

        #endregion Protected Methods
    }
}
