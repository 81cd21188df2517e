/*
 * Registers a project command that opens the export dialog for the selected safety manager; unlike
 * download, it is enabled only when the device is offline and the minimum version is satisfied.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.ImportExport;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    [ExportCommand("Project")]
    public class ExportCommand : SafetyCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public ExportCommand()
            : base(Strings.SR.ExportCommand_Title,
                   "Options.SafetyViews.ExportCommand",
                   typeof(Services.Devices.DeviceControlCommand),
                   Strings.SR.ExportCommand_ToolTip)
        {
        }

        public override int SortIndex => 93;

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var safetyManager = GetSafetyManager(commandContext);
            // With no manager the null-conditional yields null, which is not equal to false, so
            // the check fails and short-circuits before MinimumVersionIsSatisfied is read.
            return safetyManager?.IsOnline == false && safetyManager.MinimumVersionIsSatisfied ;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            Logger.Info("SAFETY_COMMAND: ExportCommand Starting");
            var safetyManager = GetSafetyManager(commandContext);
            // The manager is fetched again rather than relying on OnCanExecute; a null result only
            // logs a warning and returns.
            if (safetyManager == null) { Logger.Warn("SAFETY_COMMAND: ExportCommand safetyManager null - returning"); return; }
            var exportVm = new ExportDialogViewModel(safetyManager);
            ShowDialog(exportVm);
            Logger.Info("SAFETY_COMMAND: ExportCommand Complete");
        }
    }
}
