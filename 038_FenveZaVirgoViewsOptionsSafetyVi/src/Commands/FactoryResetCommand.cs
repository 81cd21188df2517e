/*
 * Opens the factory reset dialog for the selected safety option and, when that dialog reports
 * true, runs the login flow straight away. Availability and enablement are inherited from
 * SafetyCommand.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    [ExportCommand("Project")]
    public class FactoryResetCommand : SafetyCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Constructors

        public FactoryResetCommand()
            : base(SR.FactoryResetCommand_Title, "Options.SafetyViews.FactoryResetCommand", typeof(DeviceControlCommand), SR.FactoryResetCommand_Tooltip)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Compare Login's 10 and Logout's 20.
        /// </summary>
        public override int SortIndex => 90;

        #endregion

        #region Protected Methods

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: FactoryResetCommand Starting");
            var safetyManager = GetSafetyManager(commandContext);
            // GetSafetyManager returns null when the context holds no safety option.
            if (safetyManager == null)
            {
                Logger.Warn("SAFETY_COMMAND: FactoryResetCommand safetyManager null - returning");
                return;
            }

            var viewModel = new FactoryResetDialogViewModel(safetyManager);
            var success = ShowDialog(viewModel);

            // ShowDialog yields null when the continue prompt is declined or the dialog throws;
            // GetValueOrDefault treats that like false, so login runs only on an explicit true.
            if (success.GetValueOrDefault())
            {
                Logger.Debug("Executing the Login command because the factory reset was successful and the user requested to identify the device.");
                safetyManager.ExecuteLoginCommand(false);
            }

            Logger.Info("SAFETY_COMMAND: FactoryResetCommand Complete");
        }

        #endregion
    }
}
