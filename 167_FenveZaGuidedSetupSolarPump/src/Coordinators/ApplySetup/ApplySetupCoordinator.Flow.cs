/*
 * Builds the list of steps on the apply-setup page and decides whether an autotune step belongs in
 * it. In demo mode the list holds a single exit step. Otherwise it holds the download, save and
 * documentation steps, and the autotune step is slotted in according to the connected device's
 * mode and, for mode 1, the control mode parameter.
 */
using System.Linq;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.GuidedSetup.Shared.Fields.ApplySetupTab;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators.ApplySetup
{
    public sealed partial class ApplySetupCoordinator
    {
        /// <summary>
        /// In demo mode the one step leaves demo mode. Otherwise: download the parameters, download
        /// the solar pump program (going online first), save, and open the documentation; an autotune
        /// step follows the program in open-loop mode (unless control mode is 2 or 5) and in RFC modes.
        /// </summary>
        private void Initialize()
        {
            // In demo mode nothing else is set up: no reset command, no subscriptions and no
            // AutoTuneEvent call.
            if (_pumpConfiguration.CurrentDemoMode == DemoModeType.DemoMode)
            {
                FlowItems = new FlowCollection
                {
                    new CommandFlowItem(Resources.SummaryViewModel_ExitDemoModeTitle, string.Empty,
                        new SimpleCommand(_ => ExitDemoMode()), Resources.SummaryViewModel_ExitDemoModeCaption)
                };
                return;
            }

            // The save step runs this command rather than a SimpleCommand, and it is told to
            // re-query whether it can run each time the device's online state changes.
            var resetCommand = _commandAutoFactory.CreateSaveResetCommand();
            // Initialize runs again on every control mode change, so unsubscribing first avoids
            // stacking handlers on a reused command.
            _connectDevice.OnlineStateChanged -= resetCommand.RaiseCanExecuteChanged;
            _connectDevice.OnlineStateChanged += resetCommand.RaiseCanExecuteChanged;

            FlowItems = new FlowCollection
            {
                new CommandFlowItem(Resources.SummaryViewModel_Download_parameters_to_the_drive_Title, string.Empty,
                    new SimpleCommand(_ => DownloadParametersToDrive()), Resources.SummaryViewModel_Download_parameters_to_the_drive_Caption),
                new CommandFlowItem(Resources.SummaryViewModel_Download_Software_to_the_drive_Title, string.Empty,
                    new SimpleCommand(_ => StartOnlineProcess()), Resources.SummaryViewModel_Download_Software_to_the_drive_Caption),
                new CommandFlowItem(Resources.SummaryViewModel_Save_ToDrive_Title, string.Empty,
                    resetCommand, Resources.SummaryViewModel_Save_ToDrive_Caption),
                new CommandFlowItem(Shared.Properties.Resources.AoiView_Documentation_Tooltip, string.Empty,
                    new SimpleCommand(_ => LoadDocumentation()), Resources.SummaryViewModel_Open_Documentation_Caption)
            };

            // Built on every call but added only when autotune is shown.
            var autoTuneStep = new CommandFlowItem(
                Resources.SummaryViewModel_Autotune_the_drive_Title,
                Resources.SummaryViewModel_Autotune_the_drive_Description,
                new SimpleCommand(_ => _coordinatorHelper.OpenAutotune()),
                Resources.SummaryViewModel_Autotune_the_drive_Caption);

            // Mode values 2 and 3 show autotune, 1 defers to the control mode parameter below, and
            // any other value hides it.
            _autotuneIsVisible = _connectDevice.Mode.Value == 2 || _connectDevice.Mode.Value == 3;
            if (_connectDevice.Mode.Value == 1)
            {
                // First throws if Build yields no parameter. Removing the handler before adding it
                // leaves one subscription however often this runs.
                var controlModeParam = _parameterModelFactory.Build<ControlMode>().First();
                controlModeParam.PropertyChanged -= ControlModeParamOnPropertyChanged;
                controlModeParam.PropertyChanged += ControlModeParamOnPropertyChanged;
                // For example, a control mode of 5 hides autotune, while 3 shows it.
                _autotuneIsVisible = controlModeParam.Value != (PValue)2m && controlModeParam.Value != (PValue)5m;
            }

            if (_autotuneIsVisible)
            {
                // Index 2 places autotune after the two download steps and before save, giving the
                // order parameters, software, autotune, save, documentation.
                FlowItems.Insert(2, autoTuneStep);
            }

            AutoTuneEvent();
        }
    }
}
