using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Editors;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Devices;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.DeviceSupport.Mechanical.Feedback.Custom;
using FenveZa.DeviceSupport.Mechanical.Motors;
using FenveZa.DeviceSupport.Mechanical.Motors.Custom;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.Mechanical.Motors;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Controls.MotorAndFeedback.Dialogs;
using FenveZa.Setup.Controls.MotorAndFeedback.Events;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.MotorDatabase;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using FenveZa.Setup.Controls.MotorAndFeedback.Properties;
using FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.ViewModels;
using FenveZa.Setup.Controls.MotorAndFeedback.ViewModels.Feedback;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Nameplate;
using FenveZa.Setup.Settings;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.Controls;
using MD = FenveZa.DeviceSupport;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    /// <summary>
    /// Interaction logic for MotorAndFeedbackSetupControl.xaml
    /// </summary>
    public partial class MotorAndFeedbackSetupControl : DeviceControlBase
    {
        /// <summary>
        /// The device directory dependency property
        /// </summary>
        public static readonly DependencyProperty DeviceDirectoryProperty = DependencyProperty.Register(
            "DeviceDirectory", typeof(string), typeof(MotorAndFeedbackSetupControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The next command dependency property
        /// </summary>
        public static readonly DependencyProperty NextCommandProperty = DependencyProperty.Register(
            "NextCommand", typeof(ICommand), typeof(MotorAndFeedbackSetupControl), new PropertyMetadata(null));

        /// <summary>
        /// State True when the selected motor is different from the one
        /// saved in the project settings 
        /// </summary>
        private bool _motorSettingsSaveRequired;

        private FeedbackSelectionViewModel _feedbackSelectionModel;

        /// <summary>
        /// State Mechanical device type for the motor selected by the user
        /// </summary>
        private MechanicalDeviceType _userMotorType;

        /// <summary>
        /// State Header Title for the view
        /// </summary>
        private string _motorTypeHeader;

        /// <summary>
        /// State Model that defines view data
        /// </summary>
        private MotorSelectionViewModel _motorSelectionModel;

        /// <summary>
        /// State Value converter for specific motor configs based on type of motor
        /// </summary>
        private MotorConfigurationParameterProvider _motorConfigParameterProvider;

        /// <summary>
        /// State Value converter for specific motor configs based on type of motor
        /// </summary>
        private ThermistorParameterProvider _thermistorConfigParameterProvider;

        /// <summary>
        /// State Interface for setting parameters from feedback viewmodels
        /// </summary>
        private FeedbackInterfaceManager _interfaceManager;

        /// <summary>
        /// State Nameplate manager in case we are setting electronic nameplate
        /// </summary>
        private INameplateManager _nameplateManager;

        /// <summary>
        /// This fixed name marks a saved setting that refers to a motor rebuilt from the drive's
        /// parameters rather than to a database entry.
        /// </summary>
        private readonly string _placeholderMotorNameplate = "PersisentSettingsPlaceholderMotor";
        #region Properties

        /// <summary>
        /// Gets or sets the nameplate manager.
        /// </summary>
        /// <value>
        /// The nameplate manager.
        /// </value>
        public INameplateManager NameplateManager
        {
            get { return _nameplateManager; }
            private set
            {
                if (Equals(value, _nameplateManager))
                {
                    return;
                }

                _nameplateManager = value;
                OnPropertyChanged("NameplateManager");
            }
        }

        /// <summary>
        /// Gets or sets the device directory.
        /// </summary>
        /// <value>
        /// The device directory.
        /// </value>
        public string DeviceDirectory
        {
            get => (string)GetValue(DeviceDirectoryProperty);
            set => SetValue(DeviceDirectoryProperty, value);
        }

        /// <summary>
        /// Command to iterate to the next control
        /// Updated externally
        /// </summary>
        public ICommand NextCommand
        {
            get => (ICommand)GetValue(NextCommandProperty);
            set => SetValue(NextCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the model that defines the view. 
        /// </summary>
        public MotorSelectionViewModel MotorSelectionModel
        {
            get
            {
                return _motorSelectionModel;
            }

            set
            {
                SetField(ref _motorSelectionModel, value);
            }
        }

        /// <summary>
        /// Gets the add custom motor to db command.
        /// </summary>
        /// <value>
        /// The add custom motor to db command.
        /// </value>
        public ICommand AddCustomMotorToDbCommand
        {
            get
            {
                // A new command object is built on every read, so bindings never share command
                // state between reads.
                return new DelegateCommand(SaveCustomMotor);
            }
        }

        /// <summary>
        /// Gets the delete custom motor from database command.
        /// </summary>
        /// <value>
        /// The delete custom motor from database command.
        /// </value>
        public ICommand DeleteCustomMotorFromDbCommand
        {
            get
            {
                return new DelegateCommand(DeleteCustomMotor, CanDeleteCustomMotor);
            }
        }

        /// <summary>
        /// Gets the export custom motors command.
        /// </summary>
        /// <value>
        /// The export custom motors command.
        /// </value>
        public ICommand ExportCustomMotorDb
        {
            get
            {
                return new DelegateCommand(ExportCustomMotors);
            }
        }

        /// <summary>
        /// Gets the import custom motors command.
        /// </summary>
        /// <value>
        /// The import custom motors command.
        /// </value>
        public ICommand ImportCustomMotorDb
        {
            get
            {
                return new DelegateCommand(ImportCustomMotors);
            }
        }

        /// <summary>
        /// Gets or sets the user motor type.
        /// </summary>
        /// <value>
        /// The user motor type.
        /// </value>
        public MechanicalDeviceType UserMotorType
        {
            get
            {
                return _userMotorType;
            }

            set
            {
                SetField(ref _userMotorType, value);
                // Any assignment marks the settings as dirty, even when the value is unchanged.
                _motorSettingsSaveRequired = true;
            }
        }

        /// <summary>
        /// Gets or sets the motor type header.
        /// </summary>
        /// <value>
        /// The motor type header.
        /// </value>
        public string MotorTypeHeader
        {
            get
            {
                return _motorTypeHeader;
            }

            set
            {
                SetField(ref _motorTypeHeader, value);
            }
        }

        /// <summary>
        /// Gets or sets the motor config parameter provider.
        /// </summary>
        /// <value>
        /// The motor config parameter provider.
        /// </value>
        public MotorConfigurationParameterProvider MotorConfigParameterProvider
        {
            get
            {
                return _motorConfigParameterProvider;
            }

            set
            {
                SetField(ref _motorConfigParameterProvider, value);
            }
        }

        /// <summary>
        /// Gets or sets the thermistor config parameter provider.
        /// </summary>
        /// <value>
        /// The thermistor config parameter provider.
        /// </value>
        public ThermistorParameterProvider ThermistorConfigParameterProvider
        {
            get
            {
                return _thermistorConfigParameterProvider;
            }

            set
            {
                SetField(ref _thermistorConfigParameterProvider, value);
            }
        }

        public bool ModeSupportsFeedback => DriveModeAdvice.SupportsFeedback(Device);

        /// <summary>
        /// Gets or sets the interface manager.
        /// </summary>
        /// <value>
        /// The interface manager.
        /// </value>
        public FeedbackInterfaceManager InterfaceManager
        {
            get
            {
                return _interfaceManager;
            }

            set
            {
                SetField(ref _interfaceManager, value);
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorAndFeedbackSetupControl"/> class.
        /// </summary>
        public MotorAndFeedbackSetupControl()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Hooks the events for child elements
        /// </summary>
        private void HookEvents()
        {
            if (MotorSelectionModel != null)
            {
                MotorSelectionModel.RequestUpdateMotorData += RequestUpdateMotorData;
            }
        }

        /// <summary>
        /// Unhooks the events.
        /// </summary>
        private void UnhookEvents()
        {
            if (MotorSelectionModel != null)
            {
                MotorSelectionModel.RequestUpdateMotorData -= RequestUpdateMotorData;
            }
        }

        /// <summary>
        /// Sets the thermistor configuration based on the db entry
        /// <see cref="FenveZa.DeviceSupport.Mechanical.MechanicalDeviceInfoStringItem"/>
        /// </summary>
        /// <param name="proposedMotor">The proposed motor</param>
        private void SetThermistorFromThermistorCode(MotorViewModel proposedMotor)
        {
            if (proposedMotor != null && proposedMotor.Entity != null)
            {
                var model = new ThermistorConfigurationModel(Device);

                // Only the P1 thermistor interface is set from the letter code. If the device has
                // no P1 interface, or the code is not one of A to E, nothing changes.
                var p1ConfigModel = model.Interfaces.ToList().Find(x => x.Type == ThermistorInterfaceType.P1);

                string thermistorCode = proposedMotor.Thermistor;
                switch (thermistorCode)
                {
                    case "A":
                    case "B":
                    case "E":
                        if (p1ConfigModel != null)
                        {
                            p1ConfigModel.FaultDetection.SetValue(1);
                            p1ConfigModel.ThermistorType.SetValue(0);
                        }

                        break;
                    case "C":
                    case "D":
                        if (p1ConfigModel != null)
                        {
                            p1ConfigModel.FaultDetection.SetValue(1);
                            p1ConfigModel.ThermistorType.SetValue(1);
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        private static CustomEncoderMotorFeedback CreateCustomEncoder(PositionInterfaceModel interfaceModel, string associatedMotorUid)
        {
            return interfaceModel.BuildCustomEncoderDevice(Enum.GetName(typeof(FeedbackSource), interfaceModel.SourceEnum), associatedMotorUid);
        }

        /// <summary>
        /// Sets the feedback using the information in the motor database entry
        /// <see cref="FenveZa.DeviceSupport.Mechanical.MechanicalDeviceInfoStringItem"/>
        /// </summary>
        /// <param name="proposedMotor">The proposed motor</param>
        private void SetFeedbackFromMotorModel(MotorViewModel proposedMotor)
        {
            // Drive modes without feedback leave the encoder setup unchanged.
            if (!DriveModeAdvice.SupportsFeedback(Device))
            {
                return;
            }

            if (proposedMotor.Entity?.IsCustom == true)
            {
                SetFeedbackFromCustomMotor(proposedMotor);
            }
            else
            {
                SetFeedbackFromStockMotor(proposedMotor);
            }
        }

        private void SetFeedbackFromCustomMotor(MotorViewModel motorModel)
        {
            if (motorModel?.Entity is not { IsCustom: true })
            {
                return;
            }

            _feedbackSelectionModel ??= new FeedbackSelectionViewModel { Device = Device };
            // The first feedback device tied to the custom motor becomes the selected one, but
            // every associated device is written to its interface.
            var feedbacks = _feedbackSelectionModel.GetFeedbackDevicesAssociatedWithMotorDevice(motorModel).ToList();
            var defaultFeedback = feedbacks?.FirstOrDefault();

            foreach (var feedback in feedbacks)
            {
                InterfaceManager.SetEncoder(feedback);
                if (feedback == defaultFeedback)
                {
                    _feedbackSelectionModel.SelectedFeedback = feedback;
                }
            }

            // The speed feedback source is restored only when the stored value converts to a known
            // FeedbackSource. Otherwise the current setting is kept.
            if (motorModel.Motor.TryFindEntryItemByName(PositionInterfaceModel.MotorFeedbackSourceKey, out MechanicalDeviceInfoStringItem motorFeedbackConfig))
            {
                if (FeedbackSourceConverter.TryConvert(motorFeedbackConfig.Value, out FeedbackSource source))
                {
                    InterfaceManager.SetSpeedFeedbackParameters(source);
                }
            }
        }

        private void SetFeedbackFromStockMotor(MotorViewModel proposedMotor)
        {
            // Stock motors carry only a feedback code. If the code does not resolve to a
            // selection, no encoder is written.
            _feedbackSelectionModel.SetSelectedFeedbackByCode(proposedMotor.FeedbackDevice);
            var selectedFeedback = _feedbackSelectionModel.SelectedFeedback;
            if (selectedFeedback != null)
            {
                InterfaceManager.SetEncoder(selectedFeedback);
            }
        }

        /// <summary>
        /// Submit the motor, setting parameters, database values, and updating header text
        /// </summary>
        /// <param name="proposedMotor">The motor that was selected</param>
        private void SubmitMotor(MotorViewModel proposedMotor, bool modeCheckRequired = true)
        {
            if (_motorSelectionModel != null && proposedMotor != null)
            {
                // This runs before the mode check, so the filter time constant is set to 1 even
                // when the user then cancels the mode dialog.
                SetCurrentReferenceFilterTimeConstant();

                // If the mode dialog is cancelled without a mode change, nothing else is applied
                // and the previous motor stays selected.
                if (modeCheckRequired && !ModeChangeIfRequired(proposedMotor))
                {
                    return;
                }

                // Choosing a motor from the database replaces any electronic nameplate and turns
                // that feature off. It is turned back on only when the settings are reset.
                if (NameplateManager != null)
                {
                    NameplateManager.ClearNameplate();
                    NameplateManager.EnableFeature(false);
                }

                // Setting UserMotorType also marks the settings as needing a save when the control
                // loses focus.
                UserMotorType = proposedMotor.Motor.Type;
                _motorSelectionModel.SelectedMotor = proposedMotor.Motor;
                _motorSelectionModel.SelectedItem = proposedMotor;

                if (_motorSelectionModel.SelectedMotor.Type == MechanicalDeviceType.Stepper)
                {
                    AttemptSetOpenLoopControlMode();
                }

                // The thermistor interface type is set before the motor parameters are applied,
                // and the stock thermistor code is applied after them. Changing this order changes
                // which values end up on the drive.
                SetThermistorTypeFromDatabaseEntry(proposedMotor.Motor);
                proposedMotor.Motor.ApplyToSource(Device);
                ConfigureBrake(proposedMotor.Brake);
                // Custom motors skip the letter-code thermistor mapping, because their thermistor
                // settings come from their stored parameters.
                if (proposedMotor != null && !proposedMotor.Motor.IsCustom)
                {
                    SetThermistorFromThermistorCode(proposedMotor);
                }

                SetFeedbackFromMotorModel(proposedMotor);
                WriteSelectedMotorToSettings();
                // The stall current is looked up after the motor is applied, so it reads the new
                // parameter values.
                MotorConfigurationControlObject.IronLossConfig.TryGetStallCurrent(proposedMotor, true);
                SetMotorHeaderFromSelection();

                // The notification uses the header set on the previous line and is shown for 2000.
                NotificationDisplay.Display(
                    string.Format(Properties.Resources.SetMotorText, MotorTypeHeader), Services.Notifications.NotificationType.Info, 2000);
            }
        }

        /// <summary>
        /// Sets the motor header from selection.
        /// </summary>
        private void SetMotorHeaderFromSelection()
        {
            var proposedMotor = _motorSelectionModel?.SelectedItem;
            string motorHeader = Properties.Resources.MotorSetupTitle;

            var nameplateHeader = false;
            if (NameplateManager?.Nameplate != null)
            {
                // A readable electronic nameplate takes priority in the header, for example "Maker
                // M100 (V1)". If the nameplate exists but cannot be read, a generic heading is
                // shown, and the motor selection is never used while a nameplate is present.
                nameplateHeader = NameplateManager.ReadNameplateStringDetails(out string vendorCode, out string manufacturer, out string model, out _, out _);
                motorHeader = nameplateHeader ? $"{manufacturer} {model} ({vendorCode})"
                        : Properties.Resources.ElectronicNameplateHeader;
                // A trailing asterisk marks a nameplate whose drive sync state is Fixable.
                if (NameplateManager.DriveSync == DriveSyncState.Mismatch)
                {
                    motorHeader += " *";
                }
            }

            if (!nameplateHeader)
            {
                if (proposedMotor?.Motor != null)
                {
                    if (proposedMotor.Motor.IsCustom)
                    {
                        motorHeader = string.Format(
                            Properties.Resources.CustomMotorHeader,
                            proposedMotor.DisplayNameplate);
                    }
                    else
                    {
                        motorHeader = Properties.Resources.MotorSetupTitle + " : " + proposedMotor.DisplayNameplate
                            + " (" + proposedMotor.Manufacturer + ")";
                    }
                }
            }

            MotorTypeHeader = motorHeader;
        }

        /// <summary>
        /// Sets the thermistor type from database entry.
        /// </summary>
        /// <param name="motorEntry">The motor entry.</param>
        private void SetThermistorTypeFromDatabaseEntry(IMotor motorEntry)
        {
            if (motorEntry == null)
            {
                return;
            }

            if (motorEntry.TryFindEntryItemByName("ThermistorInterfaceType", out MechanicalDeviceInfoNumericItem thermisorInfoItem))
            {
                ThermistorInterfaceType thermistorInterfaceType = (ThermistorInterfaceType)thermisorInfoItem.Value;
                ThermistorConfigurationControlObject.SelectedInterfaceType = thermistorInterfaceType;
            }
        }

        /// <summary>
        /// Sets the current reference filter time constant.
        /// </summary>
        private void SetCurrentReferenceFilterTimeConstant()
        {
            var currentRefTc = Device?.Parameter("CurrentRefFilter1Tc");

            // The constant is set to 1 only while it still holds its default value, so a value the
            // user chose is never overwritten.
            if (currentRefTc != null && currentRefTc.GetValue() == currentRefTc.Default)
            {
                currentRefTc.Value = 1;
            }
        }

        /// <summary>
        /// Attempts to set open loop control mode.
        /// </summary>
        private void AttemptSetOpenLoopControlMode()
        {
            var openLoopControlMode = Device?.Parameter("OpenLoopControlMode");
            if (openLoopControlMode != null)
            {
                openLoopControlMode.Value = (decimal)OpenLoopControlMode.CL_V;
            }
        }

        /// <summary>
        /// Changes drive mode if required.
        /// </summary>
        /// <param name="proposed">The proposed motor.</param>
        private bool ModeChangeIfRequired(MotorViewModel proposed)
        {
            var modeChangeNeeded = false;
            // The drive mode parameter is stored as a decimal and cast to the mode enum.
            var current = (DriveModes)(decimal)Device.Mode.Value;
            var validModes = DriveModeAdvice.ValidModes(Device, proposed?.Motor)
                .ToList();
            // With no valid modes at all, no change is requested and the motor is applied as is.
            if (validModes.Count == 0)
            {
                // Nothing to do
            }
            else if (validModes.Count == 1)
            {
                // Exactly one valid mode, assume we need to change if current value is different.
                modeChangeNeeded = validModes.Single() != current;
            }
            else if (proposed.Motor.Type == MechanicalDeviceType.Stepper)
            {
                // Stepper motor needs Open Loop mode; no need to check.
                modeChangeNeeded = true;
            }
            else
            {
                // Otherwise we only need to change if the current mode is not valid
                modeChangeNeeded = !validModes.Contains(current);
            }

            if (modeChangeNeeded)
            {
                var dialog = new ModeSelectionDialog(Device, validModes.ToList())
                {
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ResizeMode = ResizeMode.NoResize,
                };
                dialog.ShowDialog();
                // The result is false when the dialog closes without a mode change, and the caller
                // then abandons the submission.
                return dialog.ModeChanged;
            }

            return true;
        }

        /// <summary>
        /// Configures the brake.
        /// </summary>
        /// <param name="proposedMotorBrake">The proposed motor brake.</param>
        private void ConfigureBrake(int proposedMotorBrake)
        {
            var bcEnableFlag = Device?.Parameter("BcEnable");
            if (bcEnableFlag != null)
            {
                // Any nonzero brake value turns brake control on. Zero turns it off.
                if (proposedMotorBrake == 0)
                {
                    bcEnableFlag.Value = false;
                }
                else
                {
                    bcEnableFlag.Value = true;
                }
            }
        }

        #region Events

        /// <summary>
        /// Search text updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void AutoCompleteBox_TextChanged(object sender, AutoCompleteBoxEventArgs e)
        {
            var box = sender as AutoCompleteBox;
            if (box != null)
            {
                // The list is generated on a worker thread. The new-motor markers are applied back
                // on the UI thread once that work has finished.
                await Task.Run(() => 
                {
                    MotorSelectionModel?.GenerateMotorList(e.Text);
                });
                _motorSelectionModel.IndicateNewMotors(box);
            }
        }

        /// <summary>
        /// Occurs when a user submits the search tet
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoCompleteBox_Submitted(object sender, AutoCompleteBoxEventArgs e)
        {
            var proposedMotor = e.Item as MotorViewModel;
            if (proposedMotor != null)
            {
                SubmitMotor(proposedMotor);
                // For a reduced motor model, the box is refilled with the manufacturer and model
                // and the popup is reopened, so the user can go on to choose the full entry.
                if (proposedMotor.IsReducedMotorModel)
                {
                    motorSearchBox.Text = $"{proposedMotor.Manufacturer} {proposedMotor.Model}";
                    motorSearchBox.IsPopupOpen = true;
                }
            }
        }

        #endregion Events

        #region Settings

        /// <summary>
        /// Writes the selected motor to the project settings file
        /// </summary>
        [SuppressMessage(
            "StyleCop.CSharp.MaintainabilityRules", 
            "SA1116:SplitParametersMustStartOnLineAfterDeclaration", 
            Justification = "StyleCop doesn't handle ternary operator/nested classes well")]
        private void WriteSelectedMotorToSettings()
        {
            var currentlySelected = MotorSelectionModel.SelectedItem;
            MotorSetting setting = null;
            if (currentlySelected != null)
            {
                setting = new MotorSetting(
                    currentlySelected.DisplayNameplate,
                    currentlySelected.Entity,
                    MotorConfigParameterProvider.MotorType);
            }

            // When there is no valid selection, a placeholder custom motor built from the current
            // parameters is saved. If the motor type is None, no motor can be built and nothing is
            // written.
            if (currentlySelected == null || !setting.IsValid)
            {
                var motor = CreateMotor(UserMotorType, string.Empty, string.Empty);
                if (motor != null)
                {
                    var customMotorModel = new MotorViewModel(motor, addCommand: null, removeCommand: null, 0, string.Empty, string.Empty, string.Empty, string.Empty);
                    setting = new MotorSetting(_placeholderMotorNameplate, customMotorModel.Entity, motor.Type);
                }
            }

            if (setting != null)
            {
                PersistentMotorSettings.WriteSettings(setting, SettingsProvider);
            }
        }

        /// <summary>
        /// Sets the selected motor from settings.
        /// </summary>
        /// <param name="settingsProvider">The settings provider.</param>
        private void SetSelectedMotorFromSettings(ISettingsProvider settingsProvider)
        {
            var setting = PersistentMotorSettings.ReadSettings(settingsProvider);
            if (setting == null || !setting.IsValid)
            {
                if (setting != null && !setting.IsValid)
                {
                    Logger.Warn("Invalid Saved Motor {0}", setting);
                }

                if (MotorSelectionModel != null)
                {
                    MotorSelectionModel.SelectedItem = null;
                }

                return;
            }

            var validModes = DriveModeAdvice.ValidModes(Device, setting.MotorType).ToList();
            var current = (DriveModes)(decimal)Device.Mode.Value;
            // A saved motor that is not valid for the current drive mode is ignored, and the
            // selection and header are left as they are.
            if (!validModes.Contains(current))
            {
                return; // It's wrong mode for this motor. Can't do anything.
            }

            MotorViewModel motorToSelect = null;
            // The placeholder name is matched ignoring case. It is never looked up in the database
            // and instead leads to a motor rebuilt from the drive's current parameters.
            if (!setting.NamePlate.Equals(_placeholderMotorNameplate, StringComparison.OrdinalIgnoreCase))
            {
                motorToSelect = _motorSelectionModel.FindByNameplate(setting.NamePlate)?.FirstOrDefault();
                if (motorToSelect != null)
                {
                    MotorSelectionModel.SelectedItem = motorToSelect;
                }
            }

            if (motorToSelect == null)
            {
                if (MotorSelectionModel == null && Device != null)
                {
                    SetupMotorSelectionModel();
                }

                // If no database entry matches, a custom motor is rebuilt from the saved type,
                // manufacturer and model.
                var loaded = CreateMotor(setting.MotorType, setting.Manufacturer, setting.Model);
                MotorSelectionModel.SelectedMotor = loaded;
            }

            SetMotorHeaderFromSelection();
        }
        #endregion Settings

        /// <summary>
        /// Creates a motor entry
        /// </summary>
        /// <param name="motorType">Type of motor.</param>
        /// <param name="manufacturer">The manufacturer.</param>
        /// <param name="model">The model.</param>
        /// <returns>A configured motor</returns>
        private IMotor CreateMotor(MechanicalDeviceType motorType, string manufacturer, string model)
        {
            if (motorType == MechanicalDeviceType.None)
            {
                return null;
            }

            // Empty strings fall back to a generic manufacturer name and to the motor type's
            // description. A null value is passed on unchanged.
            if (manufacturer == string.Empty)
            {
                manufacturer = Properties.Resources.Custom;
            }

            if (model == string.Empty)
            {
                model = ExtendedMotorTypeDescription(motorType);
            }

            var params_ = ThermistorConfigParameterProvider?.GetParameters();

            // The speed feedback source is None when no speed feedback interface is set.
            IMotor configuredMotor = MotorConfigParameterProvider?.CreateNewCustomMotorForCurrentDrive(manufacturer, model, InterfaceManager.SpeedFeedbackInterface?.SourceEnum ?? FeedbackSource.None,  ThermistorConfigurationControlObject.SelectedInterfaceType, params_);
            if (configuredMotor != null)
            {
                PopulateNonParameterValues(configuredMotor);
            }

            return configuredMotor;
        }

        private void PopulateNonParameterValues(IMotor configuredMotor)
        {
            if (configuredMotor is CustomPermanentMagnetServoMotor customMotor && MotorConfigurationControlObject != null)
            {
                // Only permanent magnet servo motors keep a stall current, and only when the
                // configuration control has a value for it.
                if (MotorConfigurationControlObject.StallCurrent.HasValue)
                {
                    customMotor.CurrentStall = MotorConfigurationControlObject.StallCurrent;
                }
            }
        }

        /// <summary>
        /// Gets the extended description for an attribute decorated parameter
        /// </summary>
        /// <param name="motorType">The motor type.</param>
        /// <returns>Description, null if no attribute found</returns>
        private string ExtendedMotorTypeDescription(MechanicalDeviceType motorType)
        {
            // This returns null when the enum value has no DescriptionAttribute. A value that is
            // not a declared enum member makes GetField return null and throws here.
            var descriptionAttribute = motorType
                .GetType()
                .GetField(motorType.ToString())
                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                .FirstOrDefault() as System.ComponentModel.DescriptionAttribute;
            return descriptionAttribute?.Description;
        }

        #region Menu Commands

        /// <summary>
        /// Raised when user clicks on the add motor menu option
        /// </summary>
        public void SaveCustomMotor()
        {
            if (MotorSelectionModel == null)
            {
                return;
            }

            var manufacturer = string.Empty;
            var proposedMotor = MotorSelectionModel.SelectedMotor;
            if (proposedMotor != null)
            {
                manufacturer = proposedMotor.Manufacturer;
            }

            var dialog = new CustomMotorEntryDialog(manufacturer, UserMotorType);
            var result = dialog.ShowDialog();

            if (result == true)
            {
                MotorSelectionModel.SelectedMotor = CreateMotor(MotorConfigParameterProvider.MotorType, dialog.CustomMotorName, string.Empty);
                var customMotorUid = CustomMotorHelper.GenerateUniqueIdentifier(dialog.CustomMotorName, MotorConfigParameterProvider.MotorType);

                if (InterfaceManager != null)
                {
                    if (InterfaceManager.AvailableInterfaces.Count > 0)
                    {
                        // Existing feedback associations for this identifier are cleared first, so
                        // saving a custom motor again under the same name and type replaces its
                        // encoders instead of adding duplicates.
                        _feedbackSelectionModel.ClearMotorFeedbackAssociations(customMotorUid);
                    }

                    // Interfaces whose encoder type is -1 have no encoder selected and are
                    // skipped.
                    foreach (var model in InterfaceManager.AvailableInterfaces.Where(d => (int)d.SelectedEncoderType != -1))
                    {
                        CustomEncoderMotorFeedback customEncoder = CreateCustomEncoder(model, customMotorUid);

                        if (customEncoder != null)
                        {
                            _feedbackSelectionModel.SelectedFeedback = customEncoder;
                            // Each custom encoder records the drive interface it came from, so
                            // selecting the motor later can restore it to the same interface.
                            customEncoder.AddStringItem(PositionInterfaceModel.AttachedInterfaceKey, "Drive Position Interface", model.SourceEnum.ToString());
                            _feedbackSelectionModel.AddDatabaseEntry(customEncoder, customEncoder.UniqueIdentifier);
                        }
                    }
                }

                MotorSelectionModel.AddDatabaseEntry(MotorSelectionModel?.SelectedMotor, dialog.CustomMotorName);

                // The entry is looked up again by the generated unique identifier so the selection
                // refers to the stored database entity instead of the in-memory motor built from
                // the dialog. If the lookup fails, the unsaved motor stays selected and a warning
                // is logged.
                var actualStored = (IMotor)MotorSelectionModel.RetrieveDatabaseEntry(customMotorUid);
                if (actualStored != null)
                {
                    MotorSelectionModel.SelectedMotor = actualStored;
                }
                else
                {
                    Logger.Warn("Could not load custom motor {0} after saving", dialog.CustomMotorName);
                }

                // The mode check is skipped here because the custom motor was just built from the
                // current drive's parameters.
                SubmitMotor(MotorSelectionModel.SelectedItem, false);
            }
        }

        /// <summary>
        /// Raised when user clicks on the delete motor menu option
        /// </summary>
        public void DeleteCustomMotor()
        {
            var selected = MotorSelectionModel?.SelectedMotor;
            if (selected != null)
            {
                UserMotorType = MotorConfigParameterProvider.MotorType;

                // Copy this before the motor entry gets removed
                string motorUid = selected.UniqueIdentifier;

                MotorSelectionModel.RemoveEntityCommand.Execute(MotorSelectionModel.SelectedItem);
                // Cleanup only runs if the remove command actually removed the item. If the
                // removal was declined, the selection and the settings stay as they were.
                if (MotorSelectionModel.SelectedItem.HasBeenRemoved)
                {
                    MotorSelectionModel.SelectedItem = null;

                    WriteSelectedMotorToSettings();
                    motorSearchBox.Text = string.Empty;
                    SetMotorHeaderFromSelection();

                    // Custom devices that share the deleted motor's unique identifier are removed
                    // from the device provider as well.
                    var fbDevicesToRemove = MD.DeviceSupportProvider.MechanicalDeviceProvider.AllMotors
                        .Where(m => m.IsCustom && m.UniqueIdentifier == motorUid);
                    MD.DeviceSupportProvider.MechanicalDeviceProvider.RemoveCustomDevices(fbDevicesToRemove);
                }
            }
        }

        /// <summary>
        /// Can the current custom motor can be deleted conditional for delete command.
        /// </summary>
        /// <returns>
        /// True if command can be executed
        /// </returns>
        public bool CanDeleteCustomMotor()
        {
            return MotorSelectionModel?.SelectedMotor?.IsCustom ?? false;
        }

        /// <summary>
        /// Executes the export of the custom motor database
        /// </summary>
        public void ExportCustomMotors()
        {
            if (string.IsNullOrEmpty(DeviceDirectory))
            {
                Logger.Error("No device directory given when exporting custom motor database");
                return;
            }

            var saveDialog = new Microsoft.Win32.SaveFileDialog()
            {
                InitialDirectory = DeviceDirectory,
                Filter = "Custom Motor Archive | *.zip;",
                DefaultExt = ".zip",
                RestoreDirectory = true
            };

            var result = saveDialog.ShowDialog();
            if (result == false)
            {
                return;
            }

            CustomMotorHelper.CreateCustomMotorArchive(saveDialog.FileName);

            var response = MessageBox.Show(Properties.Resources.ExportMotorDialogMessage, Properties.Resources.ExportDialogTitle, MessageBoxButton.YesNo);
            if (response == MessageBoxResult.Yes)
            {
                var dirName = Path.GetDirectoryName(saveDialog.FileName) ?? DeviceDirectory;
                System.Diagnostics.Process.Start("explorer.exe", dirName);
            }
        }

        /// <summary>
        /// Executes the import of the custom motor database
        /// </summary>
        public void ImportCustomMotors()
        {
            if (string.IsNullOrEmpty(DeviceDirectory))
            {
                Logger.Error("No device directory given when importing custom motor database");
                return;
            }

            var openDialog = new Microsoft.Win32.OpenFileDialog()
            {
                InitialDirectory = DeviceDirectory,
                Filter = "Custom Motor Archive | *.zip;*.xml",
                DefaultExt = ".zip",
                RestoreDirectory = true
            };

            var saveFileLocation = MD.DeviceSupportProvider.SavePath;

            var result = openDialog.ShowDialog();
            var imported = false;
            if (result != true)
            {
                return;
            }

            string fileName = openDialog.FileName;
            string extension = Path.GetExtension(fileName);
            // The extension test is case sensitive, so a file ending ".ZIP" or ".XML" matches
            // neither branch and nothing is imported.
            if (extension == ".xml")
            {
                try
                {
                    // A single XML file is copied into the save path under its own name,
                    // overwriting any existing file. A failed copy is logged and leaves imported
                    // false, so no rebuild follows.
                    File.Copy(fileName, Path.Combine(saveFileLocation, Path.GetFileName(fileName)), true);
                    imported = true;
                }
                catch (Exception)
                {
                    Logger.Warn("Error while importing file {0}, file ignored.", fileName);
                }
            }
            else if (extension == ".zip")
            {
                var archive = CustomMotorHelper.OpenCustomMotorArchive(fileName);
                if (archive != null && CustomMotorHelper.IsCustomMotorArchiveValid(archive))
                {
                    // Entries are extracted by their bare file name into the device support save
                    // path, so any folder structure inside the archive is flattened and an
                    // existing file with the same name is overwritten. Nothing is extracted unless
                    // the archive opens and passes the validity check.
                    foreach (var entry in archive.Entries)
                    {
                        entry.ExtractToFile(Path.Combine(saveFileLocation, entry.Name), true);
                    }

                    imported = true;
                }
            }

            if (imported)
            {
                // The device database is rebuilt only after something was actually imported. The
                // action dialog blocks until the rebuild finishes, so the motor list is never
                // searched while it is half built.
                MD.DeviceSupportProvider.RebuildAsync();
                var actionDialog = new ActionDialog(Properties.Resources.RebuildingDeviceDbText, () => MD.DeviceSupportProvider.WaitForBuild(), Properties.Resources.RebuildingDeviceDbTitle);
                actionDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Handles the loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            motorSearchBox.Focus();
        }
        #endregion Menu Commands

        #region Model/Device

        /// <summary>
        /// Handles a request to update the motor data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">The argument passed by the event invoker</param>
        private void RequestUpdateMotorData(object sender, SelectionChangingArgs args)
        {
        }

        /// <summary>
        /// Creates the model on connect
        /// </summary>
        public void SetupMotorSelectionModel()
        {
            // The handler is detached from the old model before it is replaced, so an old model
            // never keeps calling into this control.
            if (MotorSelectionModel != null)
            {
                MotorSelectionModel.RequestUpdateMotorData -= RequestUpdateMotorData;
            }

            MotorSelectionModel = new MotorSelectionViewModel()
            {
                // Populate the view with values from the data model.
                Device = Device
            };

            MotorSelectionModel.RequestUpdateMotorData += RequestUpdateMotorData;
        }

        /// <summary>
        /// Called when the device has changed externally to this instance
        /// </summary>
        /// <param name="oldDevice">The old device.</param>
        /// <param name="newDevice">The new device.</param>
        /// <returns>
        /// A <see cref="Task" /> representing the asynchronous count operation.
        /// </returns>
        protected override async Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            if (oldDevice != null)
            {
                UnhookEvents();
                if (NameplateManager != null)
                {
                    NameplateManager.PropertyChanged -= OnNameplateManagerPropertyChanged;
                }

                // The nameplate manager is cleared with the old device, so header updates from the
                // previous drive stop.
                NameplateManager = null;
            }

            if (newDevice != null)
            {
                // Maintain a reference to the current nameplate manager, so we know if nameplate header should e shown.
                IWorkspaceDrive workspaceDrive = SystemInstances.GetInstance<IWorkspaceDriveLocator>(string.Empty).GetWorkspaceDrive(newDevice);

                if (workspaceDrive != null)
                {
                    NameplateManager = workspaceDrive.NameplateManager;
                    if (NameplateManager != null)
                    {
                        NameplateManager.PropertyChanged += OnNameplateManagerPropertyChanged;
                    }
                }

                SetupMotorSelectionModel();

                HookEvents();

                // The feedback model is rebuilt for every new device, so feedback from one drive
                // is never applied to another.
                _feedbackSelectionModel = new FeedbackSelectionViewModel() { Device = newDevice };

                OnPropertyChanged("ModeSupportsFeedback");
            }

            await base.OnDeviceChanged(oldDevice, newDevice);
        }

        private void OnNameplateManagerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Nameplate" || e.PropertyName == "DriveSync")
            {
                SetMotorHeaderFromSelection();
            }
        }

        /// <summary>
        /// Called when the settings provider has changed.
        /// </summary>
        /// <param name="oldProvider">The old provider.</param>
        /// <param name="newProvider">The new provider.</param>
        /// <returns>
        /// A <see cref="Task" /> representing the asynchronous count operation.
        /// </returns>
        protected override async Task OnSettingsProviderChanged(ISettingsProvider oldProvider, ISettingsProvider newProvider)
        {
            if (oldProvider != null)
            {
                oldProvider.Reset -= OnSettingsReset;
            }

            if (newProvider != null)
            {
                // The saved motor is restored before the Reset handler is attached, so the restore
                // itself cannot trigger a reset.
                SetSelectedMotorFromSettings(newProvider);
                newProvider.Reset += OnSettingsReset;
            }

            await base.OnSettingsProviderChanged(oldProvider, newProvider);
        }

        /// <summary>
        /// Called when the settings are reset
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SettingsProviderResetEventArgs"/> instance containing the event data.</param>
        private void OnSettingsReset(object sender, SettingsProviderResetEventArgs e)
        {
            ResetView();
            // Resetting the settings turns the electronic nameplate feature back on after a
            // database motor had turned it off.
            NameplateManager?.EnableFeature(true);
        }

        /// <inheritdoc/>
        public override async Task OnDriveModeChanged()
        {
            ResetView();
            OnPropertyChanged("ModeSupportsFeedback");
            await base.OnDriveModeChanged();
        }

        /// <summary>
        /// Resets the view.
        /// </summary>
        private void ResetView()
        {
            if (MotorSelectionModel != null)
            {
                MotorSelectionModel.SelectedItem = null;
            }

            motorSearchBox?.ClearCommand?.Execute(null);
            SetMotorHeaderFromSelection();
        }

        /// <summary>
        /// Called when this view becomes the active view
        /// </summary>
        public override void OnControlFocus()
        {
            motorSearchBox?.ClearCommand?.Execute(null);
            base.OnControlFocus();
        }

        public override void OnControlUnfocused()
        {
            // Settings are written only when the selected motor type changed and a settings
            // provider is present. The flag is cleared once the write is done.
            if (_motorSettingsSaveRequired && SettingsProvider != null)
            {
                WriteSelectedMotorToSettings();
                _motorSettingsSaveRequired = false;
            }

            base.OnControlUnfocused();
        }
        #endregion Model/Device
    }
}
