/*
 * Builds the ordered list of actions on the apply setup page and wires each action to a command.
 * The download, save and documentation steps are always present. An autotune step is inserted
 * after download depending on the drive mode and, in mode 1, on the control mode parameter. In
 * mode 1, a change of the control mode rebuilds the whole list and announces FlowItems so the view
 * picks up the new set. Opening the documentation stores the documentation service's message in
 * ErrorMessage and announces it.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Fields.ApplySetupTab;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Services.DocumenationService;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Coordinators.ApplySetup
{
    /// <summary>
    /// The steps of the summary page: download to the drive, autotune (where the drive mode and
    /// control mode allow it), save and start comms, and open the PLC code and documentation.
    /// </summary>
    public sealed class ApplySetupCoordinator : CoordinatorBase, IApplySetupWithDocumentationFeedbackCoordinator
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICommandAutoFactory _commandAutoFactory;
        private readonly IApplySetupCoordinatorHelper _coordinatorHelper;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IDocumentationService _documentationService;

        public ApplySetupCoordinator(IConnectDevice connectDevice, ICommandAutoFactory commandAutoFactory, IApplySetupCoordinatorHelper applySetupCoordinatorHelper,
            IParameterModelFactory parameterModelFactory, IDocumentationService documentationService)
        {
            _connectDevice = connectDevice;
            _commandAutoFactory = commandAutoFactory;
            _coordinatorHelper = applySetupCoordinatorHelper;
            _parameterModelFactory = parameterModelFactory;
            _documentationService = documentationService;
            Initialize();
        }

        /// <summary>
        /// Replaced by a new collection on each Initialize, so a view must rebind on the FlowItems
        /// notification rather than keep the old instance.
        /// </summary>
        public FlowCollection FlowItems { get; private set; }

        /// <summary>
        /// Set only by LoadDocumentation; it stays null until the documentation step is run.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Builds a pack URI relative to this assembly, so the image names resolve under its Assets
        /// folder.
        /// </summary>
        private static BitmapImage Image(string name) => new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/" + name));

        private void Initialize()
        {
            var saveCommand = _commandAutoFactory.CreateSaveResetCommand();
            // The save command's CanExecute is re-queried whenever the device goes online or
            // offline.
            _connectDevice.OnlineStateChanged += saveCommand.RaiseCanExecuteChanged;
            FlowItems = new FlowCollection
            {
                new CommandFlowItem(Resources.SummaryViewModel_Download_parameters_to_the_drive_Title, string.Empty, new DelegateCommand(_coordinatorHelper.DownloadToDrive),
                    Resources.SummaryViewModel_Download_parameters_to_the_drive_Caption, Image("Download.png")),
                new CommandFlowItem(Resources.SummaryViewModel_Save_and_start_comms_Title, string.Empty, saveCommand,
                    Resources.SummaryViewModel_Save_and_start_comms_Caption, Image("Save.png")),
                new CommandFlowItem(Resources.SummaryInstructionPlc, string.Empty, new DelegateCommand(LoadDocumentation),
                    Resources.SummaryViewModel_Open_PLC_code_and_documentation_Caption, Image("help.png")),
            };

            var autotuneCommand = new CommandFlowItem(Resources.SummaryViewModel_Autotune_the_drive_Title, Resources.SummaryViewModel_Autotune_the_drive_Description,
                new DelegateCommand(_coordinatorHelper.OpenAutotune), Resources.SummaryViewModel_Autotune_the_drive_Caption, Image("Online.png"));

            // Open loop (mode 1) autotunes unless its control mode is 2 or 5; RFC-A and RFC-S
            // (modes 2 and 3) always do.
            if (_connectDevice.Mode.Value == 1)
            {
                // First throws if the factory builds no ControlMode model.
                var controlModeParameterModel = _parameterModelFactory.Build<ControlMode>().First();
                // Removing the handler before adding it keeps a single handler when Build returns
                // the same model instance on a later Initialize.
                controlModeParameterModel.PropertyChanged -= ControlModeParamOnPropertyChanged;
                controlModeParameterModel.PropertyChanged += ControlModeParamOnPropertyChanged;
                // For example, control mode 4 gives the order download, autotune, save,
                // documentation. Control mode 2 or 5 leaves the three steps without autotune.
                if (controlModeParameterModel.Value != (PValue)2m && controlModeParameterModel.Value != (PValue)5m)
                {
                    FlowItems.Insert(1, autotuneCommand);
                }
            }
            else if (_connectDevice.Mode.Value == 2 || _connectDevice.Mode.Value == 3)
            {
                // Any other drive mode gets no autotune step and no control mode subscription.
                FlowItems.Insert(1, autotuneCommand);
            }
        }

        private void LoadDocumentation()
        {
            // Whatever message TryLoadPath gives out replaces the earlier one.
            _documentationService.TryLoadPath(out var message);
            ErrorMessage = message;
            RaisePropertyChanged(nameof(ErrorMessage));
        }

        private void ControlModeParamOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Value change rebuilds the list; other property notifications from the model
            // are ignored.
            if (e.PropertyName == "Value")
            {
                // Initialize reads the drive mode and the control mode again, so the autotune step
                // appears or disappears to match the new value.
                Initialize();
                RaisePropertyChanged(nameof(FlowItems));
            }
        }
    }
}
