/*
 * Runs the solar-pump setup step where the user picks a pump control type, a motor control type
 * and a power supply type, and writes each choice to drive parameters. Initialize rebuilds three
 * selection lists from enum values and then checks one entry in each. It prefers the value already
 * held in the shared configuration, and the check handlers store the pick back into that
 * configuration. When the configuration raises PropertyChanged, the matching Set method writes the
 * value to both the monitored and the cached parameter repository. A finished settings import or a
 * device online-state change reruns Initialize, and Dispose detaches the online-state handler.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using FenveZa.Common.Devices;
using FenveZa.Common.Extensions;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Services.DriveModeService;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.DataModel.SelectionDataModel;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.SolarPump.Fields.SolarPumpMode;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.DataModel.SelectionDataModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Helpers;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    public class SolarPumpModeCoordinator : CoordinatorBase, ISolarPumpModeCoordinator, IDisposable
    {
        /// <summary>
        /// Set only while Initialize runs, inside try/finally so it is cleared even if a step
        /// throws. While it is set, ControlModeSelectionChecked skips rebuilding the motor list,
        /// because Initialize builds that list right afterwards.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Shared configuration that holds the current choices. The selection fallbacks read from
        /// it, the check handlers write to it, and its PropertyChanged drives every parameter
        /// write.
        /// </summary>
        private readonly ISolarPumpConfiguration _pumpSolarConfiguration;
        private readonly IConnectDevice _connectDevice;
        /// <summary>
        /// Each parameter write goes to this live repository and then to the cached one below. Each
        /// write is guarded by ?. so a field the repository does not return is skipped.
        /// </summary>
        private readonly IMonitoredParameterRepository _parameterRepository;
        private readonly ICachedParameterRepository _parameterRepositoryCached;
        private readonly IDriveModeService _driveModeService;

        #region Properties

        /// <summary>
        /// Each list holds one model per enum value except NoSelection, and the motor list is
        /// filtered further. Every Initialize rebuilds the lists, while the getter-only properties
        /// keep the same collection instances.
        /// </summary>
        public ObservableCollection<SelectionDataModel<MotorControlType>> MotorControlTypeDataModels { get; } =
            new ObservableCollection<SelectionDataModel<MotorControlType>>();

        public ObservableCollection<SelectionDataModel<SolarPumpControlType>> SolarPumpControlTypeDataModels { get; } =
            new ObservableCollection<SelectionDataModel<SolarPumpControlType>>();

        public ObservableCollection<SelectionDataModel<PowerSupplyType>> PowerSupplyTypeDataModels { get; } =
            new ObservableCollection<SelectionDataModel<PowerSupplyType>>();

        #endregion

        public SolarPumpModeCoordinator(
            ISolarPumpConfiguration solarPumpConfiguration,
            IConnectDevice connectDevice,
            ISettingsProviderImportExport settingsProviderImportExport,
            IMonitoredParameterRepository parameterRepository,
            IDriveModeService driveModeService,
            ICachedParameterRepository parameterRepositoryCached)
        {
            _pumpSolarConfiguration = solarPumpConfiguration;
            _parameterRepository = parameterRepository;
            _parameterRepositoryCached = parameterRepositoryCached;
            _driveModeService = driveModeService;
            _connectDevice = connectDevice;

            // Removing the handler before adding it keeps at most one copy attached on this
            // instance. The import and online-state events below follow the same pattern.
            solarPumpConfiguration.PropertyChanged -= PumpConfigurationOnPropertyChanged;
            solarPumpConfiguration.PropertyChanged += PumpConfigurationOnPropertyChanged;

            settingsProviderImportExport.ImportComplete -= PumpConfigurationOnRestoreFromSettingsFromSettingsComplete;
            settingsProviderImportExport.ImportComplete += PumpConfigurationOnRestoreFromSettingsFromSettingsComplete;

            connectDevice.OnlineStateChanged -= ConnectDeviceOnOnlineStateChanged;
            connectDevice.OnlineStateChanged += ConnectDeviceOnOnlineStateChanged;

            // Handlers are attached before the lists are built, and the two writes below run after
            // Initialize has chosen the values.
            Initialize();

            // Pushes the configured motor control type and pump control type to the drive
            // parameters, whether or not a PropertyChanged already did so during Initialize.
            SetDriveModeAndFeedbackValue();
            SetControlMode();
            // The last step of construction takes the device offline with broadcasting disabled.
            connectDevice.GoOffline(OfflineAction.DisableBroadcasting);
        }

        #region Private Methods

        private void Initialize()
        {
            try
            {
                _initializing = true;

                // Blocks the calling thread for one second before the lists are built. Initialize
                // runs from the constructor and from both event handlers, so each of those waits
                // as well.
                Thread.Sleep(1000);

                // The pump control list is built first while _initializing is set, so its
                // selection does not trigger an extra motor list build. The motor list is then
                // built exactly once.
                InitializePumpModeTypes();
                InitializeDriveOperatingModeTypes();
                InitializePowerSupplyTypes();
            }
            finally
            {
                _initializing = false;
            }
        }

        private void InitializePumpModeTypes()
        {
            // Every value except NoSelection maps to true, and the same dictionary is passed to
            // each model's constructor.
            var controlModes = EnumHelper.GetEnumReferences<SolarPumpControlType>()
                                         .Where(x => x != SolarPumpControlType.NoSelection)
                                         .ToDictionary(x => x, x => true);

            SolarPumpControlTypeDataModels.Reset(
                controlModes.Select(
                    x =>
                    {
                        // Declaring model before assigning it lets both command lambdas capture
                        // the variable, so each command acts on the model it belongs to.
                        ControlModeSelectionDataModel model = null;
                        model = new ControlModeSelectionDataModel(x.Key, controlModes)
                        {
                            CommandChecked = new DelegateCommand(() => ControlModeSelectionChecked(model)),
                            CommandUnchecked = new DelegateCommand(() => ControlModeSelectionUnchecked(model))
                        };
                        return model;
                    }));

            // Fallback chain: the configuration's saved type if it is present and enabled, else
            // SinglePump, else the first enabled entry, else null. Dictionary keys are unique, so
            // each SingleOrDefault meets at most one match and cannot throw. Example: a saved
            // NoSelection never matches because it was filtered out, so SinglePump is chosen if it
            // is enabled.
            var selected = SolarPumpControlTypeDataModels.SingleOrDefault(
                            x => x.IsEnabled &&
                                 x.SelectionControlType == _pumpSolarConfiguration.CurrentSolarPumpControlType) ??
                        SolarPumpControlTypeDataModels.SingleOrDefault(
                            x => x.IsEnabled && x.SelectionControlType == SolarPumpControlType.SinglePump) ??
                        SolarPumpControlTypeDataModels.FirstOrDefault(x => x.IsEnabled);

            ControlModeSelectionChecked(selected);
        }

        private void ControlModeSelectionChecked(SelectionDataModel<SolarPumpControlType> result)
        {
            // Null means no entry was enabled. The configuration gets NoSelection so it does not
            // keep the previous value.
            if (result == null)
            {
                _pumpSolarConfiguration.CurrentSolarPumpControlType = SolarPumpControlType.NoSelection;
                return;
            }

            result.IsChecked = true;
            _pumpSolarConfiguration.CurrentSolarPumpControlType = result.SelectionControlType;

            // Outside Initialize, a new pump control choice rebuilds the motor list and reselects
            // its entry. During Initialize this is skipped because the motor list is built next
            // anyway.
            if (_initializing) return;
            InitializeDriveOperatingModeTypes();
        }

        /// <summary>
        /// Unchecking only clears the flag; the configuration keeps its last value until another
        /// entry is checked.
        /// </summary>
        private void ControlModeSelectionUnchecked(SelectionDataModel<SolarPumpControlType> result)
        {
            if (result == null) return;
            result.IsChecked = false;
        }

        private void InitializeDriveOperatingModeTypes()
        {
            // Drops NoSelection and any type that FilterMotorControlType rules out for this
            // device's classifier.
            var driveOperatingModes = EnumHelper.GetEnumReferences<MotorControlType>()
                                               .Where(x => x != MotorControlType.NoSelection)
                                               .Where(x => FilterMotorControlType(x))
                                               .ToDictionary(x => x, x => true);

            MotorControlTypeDataModels.Reset(
                driveOperatingModes.Select(
                    x =>
                    {
                        MotorControlTypeSelectionDataModel model = null;
                        model = new MotorControlTypeSelectionDataModel(x.Key, driveOperatingModes)
                        {
                            CommandChecked = new DelegateCommand(() => MotorTypeSelectionChecked(model)),
                            CommandUnchecked = new DelegateCommand(() => MotorTypeSelectionUnchecked(model))
                        };
                        return model;
                    }));
            
            MotorControlType selectedMode;
            
            // Derives a device-based default that is used only when the configured motor type is
            // absent or not enabled. Example: DriveModes.RfcPmac gives PermanentMagnetSensorless,
            // and any unlisted mode gives InductionOpenLoop.
            switch ((DriveModes) _connectDevice.Mode.Value)
            {
                case DriveModes.OpenLoop:
                    selectedMode = MotorControlType.InductionOpenLoop;
                    break;
                case DriveModes.RfcInduction:
                    selectedMode = MotorControlType.InductionSensorless;
                    break;
                case DriveModes.RfcPmac:
                    selectedMode = MotorControlType.PermanentMagnetSensorless;
                    break;
                case DriveModes.DynamicV2:
                    // In DynamicV2 the motor type comes from the device's ControlMode parameter.
                    // Every open-loop variant and any unlisted value map to InductionOpenLoop,
                    // ClosedLoopInductionMotor maps to InductionSensorless, and
                    // ClosedLoopPermanentMagnet maps to PermanentMagnetSensorless.
                    switch ((ControlModes) _connectDevice.UnderlyingDevice.Parameter("ControlMode").Value.AsInt)
                    {
                        case ControlModes.OpenLoopInductionMotor:
                        case ControlModes.OpenLoopPermanentMagnet:
                        case ControlModes.OpenLoopAccDecel:
                        case ControlModes.V_f:
                        case ControlModes.FanCompression:
                        case ControlModes.OpenLoopLowVoltage:
                            selectedMode = MotorControlType.InductionOpenLoop;
                            break;
                        case ControlModes.ClosedLoopInductionMotor:
                            selectedMode = MotorControlType.InductionSensorless;
                            break;
                        case ControlModes.ClosedLoopPermanentMagnet:
                            selectedMode = MotorControlType.PermanentMagnetSensorless;
                            break;
                        default:
                            selectedMode = MotorControlType.InductionOpenLoop;
                            break;
                    }

                    break;
                default:
                    selectedMode = MotorControlType.InductionOpenLoop;
                    break;
            }

            // Same fallback chain as the pump list: the configured type, then the device-derived
            // default, then the first enabled entry, then null, which stores NoSelection.
            var selected =
                MotorControlTypeDataModels.SingleOrDefault(
                    x => x.IsEnabled && x.SelectionControlType == _pumpSolarConfiguration.CurrentMotorControlType) ??
                MotorControlTypeDataModels.SingleOrDefault(
                    x => x.IsEnabled && x.SelectionControlType == selectedMode) ??
                MotorControlTypeDataModels.FirstOrDefault(x => x.IsEnabled);

            MotorTypeSelectionChecked(selected);
        }

        private bool FilterMotorControlType(MotorControlType x)
        {
            // A device whose classifier is in the first list offers only InductionOpenLoop and
            // InductionSensorless. A device in the second list offers only
            // PermanentMagnetSensorless, and any other device keeps every type.
            int[] UnifiedProducts = { 265, 264 };
            int[] PureProducts = { 771 };
            
            // Example: for a device in the second list whose configuration holds
            // InductionOpenLoop, only PermanentMagnetSensorless survives. The configured and
            // device-default lookups may both miss, and the selection then falls to the first
            // enabled entry.
            if (_connectDevice.Classifier.IsOneOf(UnifiedProducts))
            {   
                if(x == MotorControlType.InductionOpenLoop )
                {   
                   return true;
                }
                else if (x == MotorControlType.InductionSensorless)
                {
                    return true;
                }
                return false;
            }
            else if(_connectDevice.Classifier.IsOneOf(PureProducts))
            {
                if (x == MotorControlType.PermanentMagnetSensorless)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Unlike the pump handler, this triggers no rebuild. Storing the type leads to
        /// SetDriveModeAndFeedbackValue once the configuration raises PropertyChanged for it.
        /// </summary>
        private void MotorTypeSelectionChecked(SelectionDataModel<MotorControlType> result)
        {
            if (result == null)
            {
                _pumpSolarConfiguration.CurrentMotorControlType = MotorControlType.NoSelection;
                return;
            }

            result.IsChecked = true;
            _pumpSolarConfiguration.CurrentMotorControlType = result.SelectionControlType;
        }

        private void MotorTypeSelectionUnchecked(SelectionDataModel<MotorControlType> result)
        {
            if (result == null) return;
            result.IsChecked = false;
        }

        private void InitializePowerSupplyTypes()
        {
            var powerSupplyTypes = EnumHelper.GetEnumReferences<PowerSupplyType>()
                                             .Where(x => x != PowerSupplyType.NoSelection)
                                             .ToDictionary(x => x, x => true);

            PowerSupplyTypeDataModels.Reset(
                powerSupplyTypes.Select(
                    x =>
                    {
                        PowerSupplyTypeSelectionDataModel model = null;
                        model = new PowerSupplyTypeSelectionDataModel(x.Key, powerSupplyTypes)
                        {
                            CommandChecked = new DelegateCommand(() => PowerSupplyTypeSelectionChecked(model)),
                            CommandUnchecked = new DelegateCommand(() => PowerSupplyTypeSelectionUnchecked(model))
                        };
                        return model;
                    }));

            // Fallback chain for the power supply: the configured type, then HybridACDC, then the
            // first enabled entry, then null, which stores NoSelection.
            var selected =
                PowerSupplyTypeDataModels.SingleOrDefault(
                    x => x.IsEnabled && x.SelectionControlType == _pumpSolarConfiguration.CurrentPowerSupplyType) ??
                PowerSupplyTypeDataModels.SingleOrDefault(
                    x => x.IsEnabled && x.SelectionControlType == PowerSupplyType.HybridACDC) ??
                PowerSupplyTypeDataModels.FirstOrDefault(x => x.IsEnabled);

            PowerSupplyTypeSelectionChecked(selected);
        }

        private void PowerSupplyTypeSelectionChecked(SelectionDataModel<PowerSupplyType> result)
        {
            if (result == null)
            {
                _pumpSolarConfiguration.CurrentPowerSupplyType = PowerSupplyType.NoSelection;
                return;
            }

            result.IsChecked = true;
            _pumpSolarConfiguration.CurrentPowerSupplyType = result.SelectionControlType;
        }

        private void PowerSupplyTypeSelectionUnchecked(SelectionDataModel<PowerSupplyType> result)
        {
            if (result == null) return;
            result.IsChecked = false;
        }

        /// <summary>
        /// After a settings import, every list is rebuilt so the checked entries follow the
        /// imported configuration values where those are still enabled.
        /// </summary>
        private void PumpConfigurationOnRestoreFromSettingsFromSettingsComplete(object sender, EventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Rebuilds everything so that the device mode, the ControlMode parameter and the
        /// classifier are read again.
        /// </summary>
        private void ConnectDeviceOnOnlineStateChanged(object sender, EventArgs e)
        {
            Initialize();
        }

        private void PumpConfigurationOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each of the three configuration properties maps to one parameter write, and other
            // property names are ignored.
            switch (e.PropertyName)
            {
                case nameof(_pumpSolarConfiguration.CurrentMotorControlType):
                    SetDriveModeAndFeedbackValue();
                    break;
                case nameof(_pumpSolarConfiguration.CurrentSolarPumpControlType):
                    SetControlMode();
                    break;
                case nameof(_pumpSolarConfiguration.CurrentPowerSupplyType):
                    SetPowerSupplyType();
                    break;
            }
        }

        /// <summary>
        /// Turns the configured motor type into device parameters, with the scheme chosen by the
        /// device's current mode. Any device mode other than the four listed throws
        /// ArgumentOutOfRangeException, including when this runs during construction.
        /// </summary>
        private void SetDriveModeAndFeedbackValue()
        {
            switch ((DriveModes) _connectDevice.Mode.Value)
            {
                case DriveModes.OpenLoop:
                case DriveModes.RfcInduction:
                case DriveModes.RfcPmac:
                    DriveModes driveMode;
                    // The feedback mode is 1 for the two sensorless types and stays 0 otherwise.
                    // Example: PermanentMagnetSensorless gives RfcPmac with 1,
                    // InductionWithFeedback gives RfcInduction with 0, and NoSelection gives
                    // DriveModes.Unknown with 0.
                    int rfcFeedbackMode = 0;
                    switch (_pumpSolarConfiguration.CurrentMotorControlType)
                    {
                        case MotorControlType.NoSelection:
                            driveMode = DriveModes.Unknown;
                            break;
                        case MotorControlType.InductionOpenLoop:
                            driveMode = DriveModes.OpenLoop;
                            break;
                        case MotorControlType.InductionSensorless:
                            driveMode = DriveModes.RfcInduction;
                            rfcFeedbackMode = 1;
                            break;
                        case MotorControlType.PermanentMagnetSensorless:
                            driveMode = DriveModes.RfcPmac;
                            rfcFeedbackMode = 1;
                            break;
                        case MotorControlType.InductionWithFeedback:
                            driveMode = DriveModes.RfcInduction;
                            break;
                        case MotorControlType.PermanentMagnetWithFeedback:
                            driveMode = DriveModes.RfcPmac;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    
                    // The drive mode change is requested before the feedback value is written to
                    // both repositories.
                    _driveModeService.ChangeDriveMode(driveMode);
                    _parameterRepository.Parameter(RfcFeedbackModeSetupField.RfcFbckMode)
                                        ?.SetValue((PValue)rfcFeedbackMode);
                    _parameterRepositoryCached.Parameter(RfcFeedbackModeSetupField.RfcFbckMode)
                                              ?.SetValue((PValue)rfcFeedbackMode);
                    break;
                case DriveModes.DynamicV2:
                    // Starts at ClosedLoopPermanentMagnet, which NoSelection leaves in place. The
                    // two with-feedback motor types have no case in this switch and throw.
                    var controlMode = (int) ControlModes.ClosedLoopPermanentMagnet;
                    
                    switch (_pumpSolarConfiguration.CurrentMotorControlType)
                    {
                        case MotorControlType.NoSelection:
                            break;
                        case MotorControlType.InductionOpenLoop:
                            controlMode = (int) ControlModes.OpenLoopInductionMotor;
                            break;
                        case MotorControlType.InductionSensorless:
                            controlMode = (int) ControlModes.ClosedLoopInductionMotor;
                            break;
                        case MotorControlType.PermanentMagnetSensorless:
                            controlMode = (int) ControlModes.ClosedLoopPermanentMagnet;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    // The same control mode value is written to the live repository and then to
                    // the cached one.
                    _parameterRepository
                       .Parameter(C300PmMotorControlModeField.ControlMode)
                       ?.SetValue((PValue)controlMode);
                    _parameterRepositoryCached
                       .Parameter(C300PmMotorControlModeField.ControlMode)
                       ?.SetValue((PValue)controlMode);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Writes the integer value of the pump control type enum directly into the parameter, so
        /// the enum values must match what the parameter accepts.
        /// </summary>
        private void SetControlMode()
        {
            _parameterRepository.Parameter(SolarPumpControlTypeSetupField.PumpLeaderAssistMode)?.SetValue(
                (PValue)(int)_pumpSolarConfiguration.CurrentSolarPumpControlType);
            _parameterRepositoryCached.Parameter(SolarPumpControlTypeSetupField.PumpLeaderAssistMode)?.SetValue(
                (PValue)(int)_pumpSolarConfiguration.CurrentSolarPumpControlType);
        }

        /// <summary>
        /// Writes the integer value of the power supply type enum to the parameter in the same way,
        /// live repository first and then the cached one.
        /// </summary>
        private void SetPowerSupplyType()
        {
            _parameterRepository.Parameter(PowerSupplyTypeSetupField.SolarPumpingEnable)?.SetValue(
                (PValue)(int)_pumpSolarConfiguration.CurrentPowerSupplyType);
            _parameterRepositoryCached.Parameter(PowerSupplyTypeSetupField.SolarPumpingEnable)?.SetValue(
                (PValue)(int)_pumpSolarConfiguration.CurrentPowerSupplyType);
        }

        #endregion

        /// <summary>
        /// Detaches only the online-state handler attached in the constructor.
        /// </summary>
        public void Dispose()
        {
            _connectDevice.OnlineStateChanged -= ConnectDeviceOnOnlineStateChanged;
        }
    }
}
