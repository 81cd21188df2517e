/*
 * Builds the ordered list of setup actions shown for a PLC-CM configuration: download parameters,
 * optionally autotune, save and start communications, and open PLC code and documentation. The
 * constructor calls Initialize, and Initialize runs again whenever the ControlMode parameter's
 * Value changes; each run replaces FlowItems with a new collection and raises a change for it. The
 * documentation item calls the documentation service and exposes the message it hands back through
 * ErrorMessage, raising a property change so a view can show it. Autotune inclusion depends on the
 * device's Mode and, for Mode 1, on ControlMode.
 */
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Common.Utils;
using RENLEZA.Aoi.Commands;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.ApplySetupTab;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Coordinators.Shared;
using RENLEZA.Aoi.Services.DocumentationService;
using Microsoft.Expression.Interactivity.Core;


namespace RENLEZA.Aoi.Coordinators.ApplySetup.PlcCm
{
    public sealed class ApplySetupCoordinator:CoordinatorBase, IApplySetupWithDocumentationFeedbackCoordinator
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICommandAutoFactory _commandAutoFactory;
        private readonly IApplySetupCoordinatorHelper _coordinatorHelper;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IDocumentationService _documentationService;

        public FlowCollection FlowItems { get; private set; }

        public ApplySetupCoordinator(IConnectDevice connectDevice,
                                 ICommandAutoFactory commandAutoFactory,
                                 IApplySetupCoordinatorHelper applySetupCoordinatorHelper,
                                 IParameterModelFactory parameterModelFactory, 
                                 IDocumentationService documentationService)
        {
            _connectDevice = connectDevice;
            _commandAutoFactory = commandAutoFactory;
            _coordinatorHelper = applySetupCoordinatorHelper;
            _parameterModelFactory = parameterModelFactory;
            _documentationService = documentationService;

            Initialize();
        }

        /// <summary>
        /// Holds the message from the latest documentation load attempt; it stays null until
        /// LoadDocumentation first runs, as nothing else sets it.
        /// </summary>
        public string ErrorMessage { get; private set; }

        private void Initialize()
        {
            var saveCommand = _commandAutoFactory.CreateSaveResetCommand();
            // Each OnlineStateChanged event makes the save command re-evaluate CanExecute, so its
            // button follows the device's online state.
            _connectDevice.OnlineStateChanged += saveCommand.RaiseCanExecuteChanged;
            // The three fixed items keep this order; when autotune is allowed it is inserted at
            // index 1, giving download, autotune, save, documentation.
            FlowItems = new FlowCollection
                        {
                            new CommandFlowItem(Properties.Resources.SummaryViewModel_Download_parameters_to_the_drive_Title,
                                                string.Empty,
                                                new ActionCommand(_coordinatorHelper.DownloadToDrive),
                                                Resources.SummaryViewModel_Download_parameters_to_the_drive_Caption,
                                                new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Download.png")),
                                                false),
                            new CommandFlowItem(Resources.SummaryViewModel_Save_and_start_comms_Title,
                                                string.Empty,
                                                saveCommand,
                                                Resources.SummaryViewModel_Save_and_start_comms_Caption,
                                                new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Save.png")),
                                                false), 
                            new CommandFlowItem(Resources.SummaryInstructionPlc,
                                string.Empty,
                                new ActionCommand(LoadDocumentation),
                                Resources.SummaryViewModel_Open_PLC_code_and_documentation_Caption,
                                new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/help.png")),
                                false), 
                        };

            var autotuneCommand = new CommandFlowItem(Properties.Resources.SummaryViewModel_Autotune_the_drive_Title,
                                                      Properties.Resources.SummaryViewModel_Autotune_the_drive_Description,
                                                      new ActionCommand(_coordinatorHelper.OpenAutotune),
                                                      Resources.SummaryViewModel_Autotune_the_drive_Caption,
                                                      new System.Windows.Media.Imaging.BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/Online.png")),
                                                      false);

            // Mode 1 depends on ControlMode, Modes 2 and 3 always include autotune, and other
            // Modes never do. Example: Mode 1 with ControlMode 5 leaves three items, while Mode 3
            // gives four.
            if (_connectDevice.Mode.Value == 1)
            {
                var controlModeParameterModel = _parameterModelFactory.Build<ControlMode>().First();
                // Detaching first keeps at most one subscription of this handler per model
                // instance across reruns of Initialize.
                controlModeParameterModel.PropertyChanged -= ControlModeParamOnPropertyChanged;
                controlModeParameterModel.PropertyChanged += ControlModeParamOnPropertyChanged;

                if (controlModeParameterModel.Value != (PValue)2m && controlModeParameterModel.Value != (PValue)5m)
                {
                    FlowItems.Insert(1, autotuneCommand);
                }
            }
            else if (_connectDevice.Mode.Value == 2 || _connectDevice.Mode.Value == 3)
            {
                FlowItems.Insert(1, autotuneCommand);
            }
        }

        private void LoadDocumentation()
        {
            string message;
            // ErrorMessage takes whatever message TryLoadPath sets through its out parameter,
            // whatever the call's outcome, so after each click it reflects the latest attempt.
            _documentationService.TryLoadPath(out message);
            ErrorMessage = message;
            // The private setter of ErrorMessage raises nothing itself, so this notification is
            // what updates a bound view.
            RaisePropertyChanged( () => ErrorMessage );
        }

        private void ControlModeParamOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // Initialize builds a new FlowCollection rather than editing the old one, so the
                // view must be told FlowItems changed in order to rebind.
                Initialize();
                RaisePropertyChanged("FlowItems");
            }
        }
    }
}
