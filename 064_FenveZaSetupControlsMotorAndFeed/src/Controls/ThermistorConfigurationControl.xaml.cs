/*
 * A WPF control for choosing how a motor thermistor is connected to a drive. It keeps the drive's
 * thermistor parameters, help IDs, units and visibility flags in step with that choice. When a
 * device is assigned, OnDeviceChanged builds a ThermistorParameterProvider, subscribes to its
 * change events, limits the selectable interface types to those the provider reports, and restores
 * the saved type. Assigning SelectedInterfaceType first resets fault detection for the old
 * interface. InterfaceTypeChanged then refreshes parameters, thresholds, units, help IDs and
 * visibility, and marks the persisted settings dirty. Dirty settings are written through
 * SettingsProvider only when the control loses focus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Controls.MotorAndFeedback.Models;
using FenveZa.Setup.Controls.MotorAndFeedback.Parameters;
using FenveZa.Setup.Controls.MotorAndFeedback.ThermistorConfiguration.Models;
using FenveZa.Setup.Controls.Parameters;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.Settings;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    public partial class ThermistorConfigurationControl : DeviceControlBase
    {
        /// <summary>
        /// Help IDs are built by SetThermistorParameterHelp and SetThermistorConnectionHelp. The
        /// setters ignore null, empty and unchanged values, so once an ID is set it cannot be
        /// cleared back to empty.
        /// </summary>
        private string _thermistorConnectionHelpId;
        private string _thermistorInputModeHelpId;
        private string _thermistorTypeHelpId;

        /// <summary>
        /// Computed only in UpdateVisibility from the fault detection parameter.
        /// </summary>
        private bool _showParameters;

        public static readonly DependencyProperty ParameterProviderProperty = DependencyProperty.Register(
            "ParameterProvider",
            typeof(ThermistorParameterProvider),
            typeof(ThermistorConfigurationControl));

        /// <summary>
        /// Pair of (interface type, device type) as integers, refreshed by UpdateThresholds for
        /// each resolved thermistor type.
        /// </summary>
        private Tuple<int, int> _thermistorInterfaceAndDeviceTupleValue;

        /// <summary>
        /// Null while no device is assigned; both help methods check for this before reading the
        /// family.
        /// </summary>
        private IClassifier CurrentClassifier => Device?.Classifier;

        /// <summary>
        /// Filled in OnDeviceChanged from InterfaceTypeDescriptions, keeping only the keys that the
        /// provider lists as available.
        /// </summary>
        private Dictionary<ThermistorInterfaceType, string> _selectableInterfaceTypes;
        public Dictionary<ThermistorInterfaceType, string> SelectableInterfaceTypes
        {
            get => _selectableInterfaceTypes;
            set => SetField(ref _selectableInterfaceTypes, value);
        }

        /// <summary>
        /// Master list of interface types with display text. A type the provider reports but that
        /// is missing here can never appear in SelectableInterfaceTypes.
        /// </summary>
        private readonly Dictionary<ThermistorInterfaceType, string> InterfaceTypeDescriptions =
            new Dictionary<ThermistorInterfaceType, string>()
            {
                { ThermistorInterfaceType.None, Properties.Resources.NoThermistor },
                { ThermistorInterfaceType.P1, $"{Properties.Resources.DriveFeedbackDeviceText} P1" },
                { ThermistorInterfaceType.Analog, Properties.Resources.AnalogInput },
                { ThermistorInterfaceType.Digital, Properties.Resources.DigitalInput }
            };

        private ThermistorSetting _persistentSettings;
        public ThermistorSetting PersistentSettings
        {
            get => _persistentSettings;
            // Assigning different settings immediately tries to restore the interface type stored
            // in them.
            private set
            {
                if (value == _persistentSettings)
                {
                    return;
                }

                _persistentSettings = value;

                LoadInterfaceTypeFromPersistentSettings();
            }
        }

        private ThermistorInterfaceType _selectedInterfaceType;
        public ThermistorInterfaceType SelectedInterfaceType
        {
            get => _selectedInterfaceType;
            // There is no same-value check. Every assignment clears the old interface's fault
            // detection and calls InterfaceTypeChanged with updateValues true, which rewrites
            // default thresholds.
            set
            {
                ClearPreviousInterfaceFaultDetection(_selectedInterfaceType);
                _selectedInterfaceType = value;

                InterfaceTypeChanged(true);
                OnPropertyChanged("SelectedInterfaceType");
            }
        }

        /// <summary>
        /// Dirty flag set by InterfaceTypeChanged and cleared in OnControlUnfocused once the
        /// settings have been written.
        /// </summary>
        private bool _savePersistentThermistorSettings;

        public ThermistorParameterProvider ParameterProvider
        {
            get => (ThermistorParameterProvider)GetValue(ParameterProviderProperty);
            set => SetValue(ParameterProviderProperty, value);
        }

        public bool ShowParameters
        {
            get => _showParameters;
            private set => SetField(ref _showParameters, value);
        }

        public string ThermistorConnectionHelpId
        {
            get => _thermistorConnectionHelpId;
            set
            {
                if (!string.IsNullOrEmpty(value) && !value.Equals(_thermistorConnectionHelpId))
                {
                    _thermistorConnectionHelpId = value;
                    OnPropertyChanged("ThermistorConnectionHelpId");
                }
            }
        }

        public string ThermistorInputModeHelpId
        {
            get => _thermistorInputModeHelpId;
            set
            {
                if (!string.IsNullOrEmpty(value) && !value.Equals(_thermistorInputModeHelpId))
                {
                    _thermistorInputModeHelpId = value;
                    OnPropertyChanged("ThermistorInputModeHelpId");
                }
            }
        }

        public string ThermistorTypeHelpId
        {
            get => _thermistorTypeHelpId;
            set
            {
                if (!string.IsNullOrEmpty(value) && !value.Equals(_thermistorTypeHelpId))
                {
                    _thermistorTypeHelpId = value;
                    OnPropertyChanged("ThermistorTypeHelpId");
                }
            }
        }

        private string _thermistorParameterUnitSymbol;
        public string ThermistorParametersUnitSymbol
        {
            get => _thermistorParameterUnitSymbol;
            set => SetField(ref _thermistorParameterUnitSymbol, value);
        }

        private bool _showTemperatureControl;
        public bool ShowTemperatureControl
        {
            get => _showTemperatureControl;
            set => SetField(ref _showTemperatureControl, value);
        }

        public Tuple<int, int> ThermistorInterfaceAndDeviceValue
        {
            get => _thermistorInterfaceAndDeviceTupleValue;
            set => SetField(ref _thermistorInterfaceAndDeviceTupleValue, value);
        }

        /// <summary>
        /// Step for the temperature control: 2 for an analog PT100 device, otherwise 1 (set in
        /// UpdateThresholds).
        /// </summary>
        private int _temperatureCtrlSmallChange = 1;

        public int TemperatureCtrlSmallChange
        {
            get => _temperatureCtrlSmallChange;
            set => SetField(ref _temperatureCtrlSmallChange, value);
        }

        /// <inheritdoc />
        public ThermistorConfigurationControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Parameters are hidden when fault detection equals the value
        /// ClearPreviousInterfaceFaultDetection writes: 6 for analog, 0 otherwise. Example: Digital
        /// with fault detection 3 gives 3 != 0, so they are shown. If the provider or parameter is
        /// null, the lifted comparison null != 0 is true, so ShowParameters becomes true.
        /// </summary>
        private void UpdateVisibility()
        {
            var parametersVisible = 0;
            if (SelectedInterfaceType == ThermistorInterfaceType.Analog)
            {
                parametersVisible = 6;
            }
            ShowParameters = (ParameterProvider?.FaultDetectionParameter?.BaseParameter?.Value.AsInt != parametersVisible);
        }

        /// <summary>
        /// Does nothing when there is no thermistor type parameter. The same raw value is read as
        /// an AnalogThermistorDeviceType for the analog interface and as a ThermistorDeviceType for
        /// every other interface. Units and temperature-control visibility are always updated
        /// afterwards.
        /// </summary>
        private void UpdateThresholds(bool setDefaults)
        {
            var parameter = ParameterProvider?.ThermistorTypeParameter?.BaseParameter;
            if (parameter != null)
            {                
                Enum thermType;

                if (SelectedInterfaceType == ThermistorInterfaceType.Analog)
                {
                    thermType = AnalogThermistorDeviceFromInt(parameter.Value.AsInt);

                    ThermistorInterfaceAndDeviceValue = new Tuple<int, int>((int)SelectedInterfaceType, Convert.ToInt32(thermType));
                    
                    TemperatureCtrlSmallChange = (AnalogThermistorDeviceType)thermType == AnalogThermistorDeviceType.PT100 ? 2 : 1;

                    // Generic trip and reset thresholds are applied before the device-specific
                    // analog defaults.
                    if (setDefaults)
                    {
                        DefaultDriveTripResetThresholds();
                        ParameterProvider.SetDefaultAnalogValues((AnalogThermistorDeviceType)thermType);
                    }
                }
                else
                {
                    thermType = (ThermistorDeviceType)parameter.Value.AsInt;

                    ThermistorInterfaceAndDeviceValue = new Tuple<int, int>((int)SelectedInterfaceType, Convert.ToInt32(thermType));
                    TemperatureCtrlSmallChange = 1;

                    // Same order as the analog branch: generic thresholds first, then defaults for
                    // the device type.
                    if (setDefaults)
                    {
                        DefaultDriveTripResetThresholds();
                        ParameterProvider.SetDefaultValues((ThermistorDeviceType)thermType);
                    }
                }

                UpdateThresholdControlUnits(thermType);
                UpdateThresholdTempControlVisibility(thermType);
            }
        }

        private void DefaultDriveTripResetThresholds()
        {
            // For any change to a thermistor device 3.3k ohms should be set for the drive trip threshold as specified in LF3. 
            ParameterProvider.NameplateCheckSetDefault(ParameterProvider.TripThresholdParameter.BaseParameter, 3300m);
            // The reset default of 1800 goes through the same nameplate check as the 3300 trip
            // value.
            ParameterProvider.NameplateCheckSetDefault(ParameterProvider.ResetThresholdParameter.BaseParameter, 1800m);
        }

        /// <summary>
        /// Only ThermistorDeviceType.EncoderTemp uses °C. Every analog device type and all other
        /// device types show ohms.
        /// </summary>
        private void UpdateThresholdControlUnits(Enum thermType)
        {
            switch (thermType)
            {
                case ThermistorDeviceType deviceType when deviceType == ThermistorDeviceType.EncoderTemp:
                    ThermistorParametersUnitSymbol = "°C";
                    break;
                default:
                    ThermistorParametersUnitSymbol = "Ω";
                    break;
            }
        }

        /// <summary>
        /// The listed types show the temperature control, and any other value of either enum hides
        /// it. An Enum of some other type matches no case and leaves the flag unchanged.
        /// </summary>
        private void UpdateThresholdTempControlVisibility(Enum thermType)
        {
            switch (thermType)
            {
                case ThermistorDeviceType deviceType when deviceType == ThermistorDeviceType.KTY84 || 
                                                          deviceType == ThermistorDeviceType.PT1000 || 
                                                          deviceType == ThermistorDeviceType.Encoder:
                case AnalogThermistorDeviceType analogDeviceType when analogDeviceType == AnalogThermistorDeviceType.PT2000 ||
                                                                      analogDeviceType == AnalogThermistorDeviceType.KTY84 ||
                                                                      analogDeviceType == AnalogThermistorDeviceType.PT1000 ||
                                                                      analogDeviceType == AnalogThermistorDeviceType.PT100:
                    ShowTemperatureControl = true;
                    break;
                case ThermistorDeviceType _:
                case AnalogThermistorDeviceType _:
                    ShowTemperatureControl = false;
                    break;
            }
        }

        /// <summary>
        /// Raw values 6 to 9 are shifted down by 4 before the cast, so 7 becomes 3 and lands on the
        /// same enum member as raw 3. All other values are cast unchanged.
        /// </summary>
        private AnalogThermistorDeviceType  AnalogThermistorDeviceFromInt(int thermTypeParValue)
        {
            if (thermTypeParValue > 5 && thermTypeParValue < 10)
            {
                thermTypeParValue -= 4;
            }
            return (AnalogThermistorDeviceType)thermTypeParValue;
        }

        [SuppressMessage("ReSharper", "SpecifyStringComparison")]
        private void SetThermistorParameterHelp()
        {
            // Enum name with spaces removed; for example Analog gives
            // "Pr-AnalogThermistorInputMode". Only the type help ID switches to "FullAnalog" when
            // IsReducedIoGT8Drive is true; the input mode ID keeps the interface name.
            string helpFileName = SelectedInterfaceType.ToString().Replace(" ", "");
            ThermistorInputModeHelpId = $"Pr-{helpFileName}ThermistorInputMode";
            if (CurrentClassifier != null && DriveProductGroupAdvice.IsReducedIoGT8Drive(CurrentClassifier))
                helpFileName = "FullAnalog";
            ThermistorTypeHelpId = $"Pr-{helpFileName}ThermistorType";
        }

        [SuppressMessage("ReSharper", "SpecifyStringComparison")]
        private void SetThermistorConnectionHelp()
        {
            // Depends on the drive family, not the interface. The family name has its spaces
            // removed, or is replaced by "FullAnalog" for the same drives as above.
            if (CurrentClassifier == null) return;

            string helpFileName = CurrentClassifier.Family.ToString().Replace(" ", "");

            if (DriveProductGroupAdvice.IsReducedIoGT8Drive(CurrentClassifier)) 
                helpFileName = "FullAnalog";

            ThermistorConnectionHelpId = $"Pr-{helpFileName}ThermistorConnection";

        }

        /// <summary>
        /// RefreshParameters receives the selection by ref, so the provider may change it without
        /// going through the setter; no fault detection is cleared in that case. Every later step
        /// uses the possibly adjusted value. The settings are marked dirty even when updateValues
        /// is false, so restoring a saved type also schedules a write.
        /// </summary>
        private void InterfaceTypeChanged(bool updateValues)
        {
            ParameterProvider?.RefreshParameters(ref _selectedInterfaceType);
            UpdateThresholds(updateValues);
            SetThermistorParameterHelp();
            SetThermistorConnectionHelp();
            UpdateVisibility();

            if (PersistentSettings != null)
            {
                PersistentSettings.Type = _selectedInterfaceType;
                _savePersistentThermistorSettings = true;
            }
            
            OnPropertyChanged("SelectedInterfaceType");
        }

        private void LoadInterfaceTypeFromPersistentSettings()
        {
            // A saved type of None restores nothing and keeps the current selection.
            if (PersistentSettings != null && PersistentSettings.Type != ThermistorInterfaceType.None)
            {
                // Writes the field rather than the property, so restoring clears no fault
                // detection and writes no default thresholds.
                _selectedInterfaceType = PersistentSettings.Type;

                InterfaceTypeChanged(false);
            }
        }

        private void ClearPreviousInterfaceFaultDetection(ThermistorInterfaceType previousInterfaceType)
        {
            var parameter = ParameterProvider?.FaultDetectionParameter?.BaseParameter;

            if (parameter != null)
            {
                // 6 for analog, 0 otherwise: the same values UpdateVisibility treats as hiding the
                // parameters.
                parameter.Value = previousInterfaceType == ThermistorInterfaceType.Analog ? 6 : 0;
            }    
        }

        protected override async Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
        {
            // The old provider is unsubscribed and disposed before a new one is created, so events
            // from the previous device no longer reach this control.
            if (ParameterProvider != null)
            {
                ParameterProvider.FaultDetectionChanged -= OnFaultDetectionChanged;
                ParameterProvider.ThermistorTypeChanged -= OnThermistorTypeChanged;
                ParameterProvider.Dispose();
            }

            if (newDevice != null)
            {
                // SetCurrentValue changes the value without replacing any binding on the
                // dependency property.
                SetCurrentValue(ParameterProviderProperty, new ThermistorParameterProvider(newDevice));

                if (ParameterProvider != null)
                {
                    ParameterProvider.FaultDetectionChanged += OnFaultDetectionChanged;
                    ParameterProvider.ThermistorTypeChanged += OnThermistorTypeChanged;

                    ParameterProvider.RefreshParameters(ref _selectedInterfaceType);
                }

                var interfacesAvailable = ParameterProvider?.AvailableInterfaceTypes;

                // If the provider reports no interface list, the selectable types, restore and the
                // InterfaceTypeChanged pass are all skipped.
                if (interfacesAvailable != null)
                {
                    SelectableInterfaceTypes = InterfaceTypeDescriptions
                        .Where(item => interfacesAvailable.Contains(item.Key))
                        .ToDictionary(item => item.Key, item => item.Value);

                    LoadInterfaceTypeFromPersistentSettings();

                    // Load only calls InterfaceTypeChanged for a non-None saved type. This call
                    // makes sure thresholds, help and visibility are computed for every selection;
                    // after a restore it runs a second time.
                    InterfaceTypeChanged(false);
                }

                OnPropertyChanged("SelectedInterfaceType");
            }
            else
            {
                // A null device leaves the provider unset, after the previous one was disposed
                // above.
                SetCurrentValue(ParameterProviderProperty, null);
            }

            await base.OnDeviceChanged(oldDevice, newDevice);
        }

        /// <summary>
        /// A device type change on the drive re-applies default thresholds (setDefaults true) and
        /// refreshes the connection help.
        /// </summary>
        private void OnThermistorTypeChanged(object sender, EventArgs e)
        {
            SetThermistorConnectionHelp();
            UpdateThresholds(true);
        }

        private void OnFaultDetectionChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
        }

        protected override async Task OnSettingsProviderChanged(ISettingsProvider oldProvider,
                                                               ISettingsProvider newProvider)
        {
            if (newProvider != null)
            {
                // Falls back to new settings built from the current selection when nothing was
                // saved. Assigning PersistentSettings runs the restore, which uses whatever
                // ParameterProvider is current.
                var savedSettings = PersistentThermistorSettings.ReadSettings(newProvider);

                if (savedSettings != null)
                {
                    PersistentSettings = savedSettings;
                }
                else
                {
                    PersistentSettings = new ThermistorSetting(SelectedInterfaceType);
                }

                // Assigned after PersistentSettings, so OnControlUnfocused writes to this
                // provider.
                SettingsProvider = newProvider;
            }

            await base.OnSettingsProviderChanged(oldProvider, newProvider);
        }

        public override async Task OnDriveModeChanged()
        {
            if (PersistentSettings != null)
            {
                // Setting the type to None stops the rebuild below from restoring the previous
                // saved selection. The current selection stays, subject to RefreshParameters.
                PersistentSettings.Type = ThermistorInterfaceType.None;
            }

            // Rebuilds the provider for the same device.
            await OnDeviceChanged(Device, Device);
            await base.OnDriveModeChanged();
        }

        public override async Task OnSlotDeviceChanged()
        {
            // Same rebuild as a drive mode change, but the saved interface type is kept and
            // restored again.
            await OnDeviceChanged(Device, Device);
            await base.OnSlotDeviceChanged();
        }

        public override void OnControlUnfocused()
        {
            // Settings are written only when something marked them dirty, at most once per loss of
            // focus.
            if (_savePersistentThermistorSettings)
            {
                PersistentThermistorSettings.WriteSettings(PersistentSettings, SettingsProvider);
                _savePersistentThermistorSettings = false;
            }
            
            base.OnControlUnfocused();
        }
    }
}
