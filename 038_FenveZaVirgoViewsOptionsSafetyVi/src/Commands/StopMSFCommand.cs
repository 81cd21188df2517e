using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides a command to execute Stop to MSF on the Safety Option
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class StopMSFCommand : SafetyCommand
    {
        #region Private Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StopMSFCommand"/> class.
        /// </summary>
        public StopMSFCommand()
            : base(SR.StopExecutionCommand_Title, "Options.SafetyViews.StopMSFCommand", typeof(Services.Devices.DeviceControlCommand), SR.StopExecutionCommand_Tooltip)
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
                return 51;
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
                if (safetyManager.IsIdentified == true)
                {
                    // Stopping is offered only to an identified module that is currently operating
                    // or testing; a null identification counts as not identified.
                    return safetyManager.IsOperatingOrTesting;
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
            Logger.Info("SAFETY_COMMAND: StopMSFCommand Starting");
            var safetyManager = this.GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                Logger.Warn("SAFETY_COMMAND: StopMSFCommand safetyManager null - returning");
                return;
            }

            // The stop is carried out inside the dialog; this command only opens it.
            var stopExecutionDialogViewModel = new StopExecutionDialogViewModel(safetyManager);
            this.ShowDialog(stopExecutionDialogViewModel);
            Logger.Info("SAFETY_COMMAND: StopMSFCommand Complete");
        }

        #endregion Protected Methods
    }
}
