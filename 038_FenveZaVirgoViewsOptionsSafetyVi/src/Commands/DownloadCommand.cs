/*
 * Registers a project command that opens the download dialog for the selected safety manager. It
 * is enabled only while the device is online, its safety state is known and the minimum version is
 * met, unless the device is both operating or testing and matched to its configuration. On
 * execution, a device that is operating or testing is first asked to stop evaluation.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    [ExportCommand("Project")]
    public class DownloadCommand : SafetyCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public DownloadCommand()
            : base(Strings.SR.DownloadCommand_Title,
                "Options.SafetyViews.DownloadCommand", typeof(Services.Devices.DeviceControlCommand),
                Strings.SR.DownloadCommand_Tooltip
                )
        {
        }

        public override int SortIndex => 40;

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var safetyManager = GetSafetyManager(commandContext);
            if (safetyManager == null)
            {
                return false;
            }

            // Download is blocked only when operating-or-testing and configuration-matched hold
            // together. An operating device whose configuration differs stays enabled, and
            // OnExecute then stops it first.
            return safetyManager.IsOnline &&
                !(safetyManager.IsOperatingOrTesting && safetyManager.IsConfigurationMatched)  // VIRGO-25509
                && safetyManager.SafetyState != SafetyState.Unknown
                && safetyManager.MinimumVersionIsSatisfied;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: DownloadCommand Starting");
            var safetyManager = GetSafetyManager(commandContext);
            if (safetyManager == null) { Logger.Warn("SAFETY_COMMAND: DownloadCommand safetyManager null - returning"); return; }
            if (safetyManager.IsOperatingOrTesting)
            {
                safetyManager.ExecuteStopMSFEvaluationCommand();
                // The state is read again after the stop call. If the device still reports
                // operating or testing, the command returns without showing the dialog or logging
                // completion.
                if (safetyManager.IsOperatingOrTesting)
                {
                    return;
                }
            }

            var downloadVm = new DownloadDialogViewModel(safetyManager);
            ShowDialog(downloadVm);            
            Logger.Info("SAFETY_COMMAND: DownloadCommand Complete");
        }
    }
}
