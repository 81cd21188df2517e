/*
 * Builds the ordered step list for the apply-setup page: download comes first and save comes last.
 * An autotune step is put between them when the device mode allows it, and in mode 1 the control
 * mode must allow it too. Initialize runs from the constructor and again whenever the control mode
 * parameter's Value changes. Each run replaces FlowItems with a new collection and new command
 * objects. The download and autotune steps call into the coordinator helper, while the save step
 * uses a command from the auto factory whose CanExecute is refreshed on each online state change.
 */
using FenveZa.Common.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters.Values;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.GuidedSetup.Shared.Fields.ApplySetupTab;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using Microsoft.Expression.Interactivity.Core;


namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators.ApplySetup
{
    /// <summary>
    /// Builds the final step list of the setup guide: download, save and optional autotune, with no
    /// documentation step.
    /// </summary>
    public sealed class ApplySetupCoordinator:CoordinatorBase, IApplySetupCoordinator
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICommandAutoFactory _commandAutoFactory;
        private readonly IApplySetupCoordinatorHelper _coordinatorHelper;
        private readonly IParameterModelFactory _parameterModelFactory;

        /// <summary>
        /// Every Initialize run replaces this collection rather than editing it. Bindings pick up
        /// the new list only through the FlowItems notification raised by the control mode handler.
        /// </summary>
        public FlowCollection FlowItems { get; private set; }

        public ApplySetupCoordinator(IConnectDevice connectDevice,
                                 ICommandAutoFactory commandAutoFactory,
                                 IApplySetupCoordinatorHelper applySetupCoordinatorHelper,
                                 IParameterModelFactory parameterModelFactory)
        {
            _connectDevice = connectDevice;
            _commandAutoFactory = commandAutoFactory;
            _coordinatorHelper = applySetupCoordinatorHelper;
            _parameterModelFactory = parameterModelFactory;

            // Runs here so that FlowItems is complete as soon as the coordinator exists, with no
            // notification needed.
            Initialize();
        }


        private void Initialize()
        {
            var saveCommand = _commandAutoFactory.CreateSaveResetCommand();

            // The handler is taken off and put back on the new command's delegate, which points at
            // a new instance each run, so the removal does not detach the previous command.
            _connectDevice.OnlineStateChanged -= saveCommand.RaiseCanExecuteChanged;
            _connectDevice.OnlineStateChanged += saveCommand.RaiseCanExecuteChanged;

            FlowItems = new FlowCollection
                        {
                            new CommandFlowItem(Properties.Resources.SummaryViewModel_Download_parameters_to_the_drive_Title,
                                                string.Empty,
                                                new ActionCommand(_coordinatorHelper.DownloadToDrive),
                                                Resources.SummaryViewModel_Download_parameters_to_the_drive_Caption,
                                                new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Download.png")),
                                                false),
                            new CommandFlowItem(Resources.SummaryViewModel_Save_ToDrive_Title,
                                                string.Empty,
                                                saveCommand,
                                                Resources.SummaryViewModel_Save_ToDrive_Caption,
                                                new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Save.png")),
                                                false)
                        };
            
            var autotuneCommand = new CommandFlowItem(Properties.Resources.SummaryViewModel_Autotune_the_drive_Title, 
                                                      Properties.Resources.SummaryViewModel_Autotune_the_drive_Description,
                                                      new ActionCommand(_coordinatorHelper.OpenAutotune),
                                                      Resources.SummaryViewModel_Autotune_the_drive_Caption,
                                                      new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Online.png")),
                                                      false);

            // Autotune visibility follows the same rules as the other variant: in mode 1 it
            // depends on control mode, and modes 2 and 3 always show it.
            if (_connectDevice.Mode.Value == 1)
            {
                // First throws if the factory builds no ControlMode model, so mode 1 needs that
                // parameter to exist.
                var controlModeParameterModel = _parameterModelFactory.Build<ControlMode>().First();
                // Removing the handler before adding it means repeated Initialize runs leave one
                // handler on this model instance. Otherwise handlers would stack up, and the list
                // would be rebuilt several times per change.
                controlModeParameterModel.PropertyChanged -= ControlModeParamOnPropertyChanged;
                controlModeParameterModel.PropertyChanged += ControlModeParamOnPropertyChanged;

                // Control mode values 2 and 5 leave autotune out. Any other value, such as 3,
                // gives the order download, autotune, save.
                if (controlModeParameterModel.Value != (PValue)2m && controlModeParameterModel.Value != (PValue)5m)
                {
                    // Index 1 places autotune between download and save.
                    FlowItems.Insert(1, autotuneCommand);
                }
            }
            else if (_connectDevice.Mode.Value == 2 || _connectDevice.Mode.Value == 3)
            {
                FlowItems.Insert(1, autotuneCommand);
            }
        }

        /// <summary>
        /// Rebuilds the list when control mode changes, because that can add or remove the autotune
        /// step.
        /// </summary>
        private void ControlModeParamOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of Value triggers a rebuild; other notifications from the model are
            // ignored.
            if (Equals(e.PropertyName, "Value"))
            {
                // The list is rebuilt before the notification, so bindings that reread FlowItems
                // get the new collection.
                Initialize();
                RaisePropertyChanged("FlowItems");
            }
        }
    }
}
