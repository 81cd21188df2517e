/*
 * Drives the power-supply pages of a solar pump guided setup by building parameter and I/O models
 * through two factories and exposing flags that decide which sections apply. It listens to two
 * cached device parameters, the configuration's PropertyChanged, option module device changes and
 * device online state changes, and answers each with RaisePropertyChanged so bound views read the
 * properties again. When the supply type or sensor mode leaves the I/O terminals unneeded, it
 * clears their selections by calling ResetSelectedItem on the cached I/O models. The low
 * irradiation flag is stored in a device setting and copied into the irradiation sensor mode
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.GuidedSetup.SolarPump.Fields;
using FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply;
using FenveZa.GuidedSetup.SolarPump.Enums;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.Parameters;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.Events;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    /// <summary>
    /// Derives from CoordinatorBase, which provides the SetProperty and RaisePropertyChanged calls
    /// used here for change notification.
    /// </summary>
    public sealed class PowerSupplyCoordinator : CoordinatorBase, IPowerSupplyCoordinator, IDisposable
    {
        private readonly IParameterModelFactory2 _parameterModelFactory;
        private readonly IParameter _aCSupplyParameter;
        private readonly ISolarPumpConfiguration _configuration;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IParameter _irradiationSensorMode;
        /// <summary>
        /// The cached model lists below are null until their property getter first builds them; the
        /// four I/O lists are set back to null when the option module device changes.
        /// </summary>
        private IEnumerable<IParameterModel> _lowIrradiationDetectionContentModels;
        private IEnumerable<IIoParameterModel> _dCPreChargeIOContentModels;
        private IEnumerable<IIoParameterModel> _aCPowerSupplyIOContentModels;

        private IEnumerable<IIoParameterModel> _irradiationSensorAnaInContentModels;
        private IEnumerable<IIoParameterModel> _irradiationSensorDigOutContentModels;
        private IEnumerable<IParameterModel> _irradiationSensorControlContentModels;
        private PowerSupplyType _powerSupplyType;
        private readonly IConnectDevice _connectDevice;
        /// <summary>
        /// Backing value for IsLowIrradiationBySensorDcRequired, read from the device setting at
        /// construction with 0 as the default when nothing is stored.
        /// </summary>
        private long _isLowIrradiationBySensorRequired;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IParameter _irradiationSensorModeParameter;
        /// <summary>
        /// Key for both the ReadDeviceSetting call in the constructor and the WriteDeviceSetting
        /// call when the flag changes.
        /// </summary>
        private readonly string _irradiationSensorDcSetting = "A7F9B017-E829-48EA-B4B9-9CC9A1C45DBC";

        public PowerSupplyCoordinator(
            IParameterModelFactory2 parameterModelFactory,
            IIoParameterModelFactory ioParameterModelFactory,
            IOptionModuleService optionModuleService,
            ISettingsProvider settingsProvider,
            ISolarPumpConfiguration configuration,
            ICachedParameterRepository cachedParameterRepository,
            IConnectDevice connectDevice)
        {
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _configuration = configuration;
            _connectDevice = connectDevice;
            _settingsProvider = settingsProvider;

            // The repository can return null, in which case no handler is attached and the AC
            // supply notifications never fire.
            _aCSupplyParameter = cachedParameterRepository.Parameter(Fields.SolarPumpMode.PowerSupplyTypeSetupField.SolarPumpingEnable);
            if (_aCSupplyParameter != null)
            {
                // Removing before adding keeps at most one subscription of this handler on the
                // parameter instance.
                _aCSupplyParameter.PropertyChanged -= ACSupplyParameterOnPropertyChanged;
                _aCSupplyParameter.PropertyChanged += ACSupplyParameterOnPropertyChanged;
            }

            _irradiationSensorMode = cachedParameterRepository.Parameter(IrradiationSensorControlModeField.IrradiationSensorMode);
            if (_irradiationSensorMode != null)
            {
                _irradiationSensorMode.PropertyChanged -= IrradiationSensorModeParameterOnPropertyChanged;
                _irradiationSensorMode.PropertyChanged += IrradiationSensorModeParameterOnPropertyChanged;
            }

            // Snapshot of the supply type so the applicable flags need no configuration lookup;
            // PowerSupplyTypeOnPropertyChanged keeps it current.
            _powerSupplyType = configuration.CurrentPowerSupplyType;
            configuration.PropertyChanged -= PowerSupplyTypeOnPropertyChanged;
            configuration.PropertyChanged += PowerSupplyTypeOnPropertyChanged;

            // Clearing the four I/O caches makes the next read rebuild them from the factory for
            // the newly selected device, and the notifications prompt views to do that read; the
            // low irradiation and sensor control lists stay cached.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                _dCPreChargeIOContentModels = null;
                _aCPowerSupplyIOContentModels = null;
                _irradiationSensorAnaInContentModels = null;
                _irradiationSensorDigOutContentModels = null;
                RaisePropertyChanged(nameof(DCPreChargeIOContentModels));
                RaisePropertyChanged(nameof(ACPowerSupplyIOContentModels));
                RaisePropertyChanged(nameof(IrradiationSensorAnaInContentModels));
                RaisePropertyChanged(nameof(IrradiationSensorDigOutContentModels));
            };

            _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;
            _irradiationSensorModeParameter = cachedParameterRepository.Parameter(IrradiationSensorControlModeField.IrradiationSensorMode);
            // With no stored setting the default 0 means the sensor is not required, so
            // LowIrradiationBySensorDcSetupApplicable starts false.
            _isLowIrradiationBySensorRequired = _settingsProvider.ReadDeviceSetting<long>(_irradiationSensorDcSetting, 0);
        }

        public long IsLowIrradiationBySensorDcRequired
        {
            get => _isLowIrradiationBySensorRequired;

            // SetProperty from CoordinatorBase receives
            // IsLowIrradiationBySensorDcRequiredOnChanged as a callback that stores and applies
            // the value.
            set => SetProperty(
                ref _isLowIrradiationBySensorRequired,
                value,
                nameof(IsLowIrradiationBySensorDcRequired),
                IsLowIrradiationBySensorDcRequiredOnChanged);
        }

        /// <summary>
        /// Stores the value as text, then maps it onto the sensor mode parameter: 0 writes mode 0
        /// and 1 writes mode 3, while any other value is stored but leaves the parameter untouched.
        /// Setting 1 therefore stores "1" and writes 3, the entry the DC mode list labels low
        /// irradiation.
        /// </summary>
        private void IsLowIrradiationBySensorDcRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_irradiationSensorDcSetting, IsLowIrradiationBySensorDcRequired.ToString());
            if (IsLowIrradiationBySensorDcRequired == 0)
            {
                _irradiationSensorModeParameter?.SetValue((PValue)0);
            }
            else if (IsLowIrradiationBySensorDcRequired == 1)
            {
                _irradiationSensorModeParameter?.SetValue((PValue)3);
            }

            // LowIrradiationBySensorDcSetupApplicable is computed from this value, so it must be
            // announced after every change.
            RaisePropertyChanged(nameof(LowIrradiationBySensorDcSetupApplicable));
        }

        public bool LowIrradiationBySensorDcSetupApplicable
        {
            get => IsLowIrradiationBySensorDcRequired == 1;
        }

        public bool LowIrradiationDcItemsApplicable
        {
            get => _powerSupplyType == PowerSupplyType.DC;
        }

        /// <summary>
        /// Only Value changes matter; when the sensor mode becomes 0, the sensor's digital output
        /// and analog input selections are cleared so no terminal stays assigned to a disabled
        /// sensor.
        /// </summary>
        private void IrradiationSensorModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                return;
            }

            // A missing parameter gives null, which is not equal to 0, so nothing is reset and
            // only the notification below is raised.
            PValue? value = _irradiationSensorMode?.GetValue();
            if (value == (PValue)0)
            {
                // Reading these properties builds and caches the lists if this is their first use.
                foreach (IIoParameterModel ioParameterModel in IrradiationSensorDigOutContentModels)
                {
                    ioParameterModel.ResetSelectedItem();
                }

                foreach (IIoParameterModel ioParameterModel in IrradiationSensorAnaInContentModels)
                {
                    ioParameterModel.ResetSelectedItem();
                }
            }

            RaisePropertyChanged(nameof(IrradiationSetupApplicable));
        }

        public bool IrradiationSetupApplicable
        {
            get
            {
                // An unknown mode, from a missing parameter or a null value, counts as applicable
                // so the section stays visible; only an explicit 0 hides it.
                var value = _irradiationSensorMode?.Value;
                if (value == null)
                {
                    return true;
                }

                return value != (PValue)0;
            }
        }

        /// <summary>
        /// The snapshot is refreshed only for CurrentPowerSupplyType, but the reset below runs on
        /// any configuration property change while the type is not HybridACDC.
        /// </summary>
        private void PowerSupplyTypeOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISolarPumpConfiguration.CurrentPowerSupplyType))
            {
                _powerSupplyType = _configuration.CurrentPowerSupplyType;
                RaisePropertyChanged(nameof(HybridItemsApplicable));
                RaisePropertyChanged(nameof(LowIrradiationDcItemsApplicable));
            }

            // Hybrid AC/DC is the only type that keeps the AC input and irradiation sensor
            // terminals; for every other type those selections are cleared, while DC pre-charge
            // selections are kept.
            if (HybridItemsApplicable)
            {
                return;
            }

            foreach (IIoParameterModel ioParameterModel in ACPowerSupplyIOContentModels)
            {
                ioParameterModel.ResetSelectedItem();
            }

            foreach (IIoParameterModel ioParameterModel in IrradiationSensorAnaInContentModels)
            {
                ioParameterModel.ResetSelectedItem();
            }

            foreach (IIoParameterModel ioParameterModel in IrradiationSensorDigOutContentModels)
            {
                ioParameterModel.ResetSelectedItem();
            }
        }

        public bool HybridItemsApplicable
        {
            get => _powerSupplyType == PowerSupplyType.HybridACDC;
        }

        /// <summary>
        /// Runs only while _aCSupplyParameter is non-null, because the constructor subscribes it
        /// only in that case.
        /// </summary>
        private void ACSupplyParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                return;
            }

            // The error message depends on every value, so it is raised before the early return
            // for nonzero values.
            RaisePropertyChanged(nameof(PowerSupplyDisabledErrorMessage));
            // A nonzero value keeps all selections; 0 clears all four I/O groups, DC pre-charge
            // included, unlike the supply type handler.
            if (_aCSupplyParameter.Value != (PValue)0)
            {
                return;
            }

            foreach (IIoParameterModel ioParameterModel in ACPowerSupplyIOContentModels)
            {
                ioParameterModel.ResetSelectedItem();
            }

            foreach (IIoParameterModel ioParameterModel in IrradiationSensorAnaInContentModels)
            {
                ioParameterModel.ResetSelectedItem();
            }

            foreach (IIoParameterModel ioParameterModel in IrradiationSensorDigOutContentModels)
            {
                ioParameterModel.ResetSelectedItem();
            }

            foreach (IIoParameterModel ioParameterModel in DCPreChargeIOContentModels)
            {
                ioParameterModel.ResetSelectedItem();
            }
        }

        public string PowerSupplyDisabledErrorMessage
        {
            get
            {
                // A missing parameter gives null, which fails the comparison and yields the empty
                // string, so no message is shown.
                PValue? value = _aCSupplyParameter?.GetValue();
                if (value == (PValue)0)
                {
                    return Resources.PowerSupplyACOnlySelected;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Built anew on each read rather than cached, so the override below is applied to fresh
        /// models every time.
        /// </summary>
        public IEnumerable<IParameterModel> DCPVSupplySetupContentModels
        {
            get
            {
                List<IParameterModel> pVSupplySetupContentModels = _parameterModelFactory.Build<DCPVPowerSupplyField>().ToList();

                foreach (var parameterModel in pVSupplySetupContentModels)
                {
                    // For the model at menu 30, number 131, the caption list is replaced with two
                    // labelled choices and the type is forced to Enum, so the view shows a choice
                    // between 0 and 1.
                    if (parameterModel.MenuNumber == 30 && parameterModel.Number == 131)
                    {
                        List<NullableKeyValuePair<long, string>> mphId31enums = new List<NullableKeyValuePair<long, string>> {
                            new NullableKeyValuePair<long, string>(0, "Fixed MPPV"),
                            new NullableKeyValuePair<long, string>(1, "Automatic MPPV optimisation")
                        };

                        parameterModel.OverrideMnemonicCaptionList(mphId31enums);
                        parameterModel.OverrideType(ParameterType.Enum);
                    }
                }

                return pVSupplySetupContentModels;
            }
        }

        /// <summary>
        /// Built once and then reused; this class never resets this cache.
        /// </summary>
        public IEnumerable<IParameterModel> LowIrradiationDetectionContentModels =>
            _lowIrradiationDetectionContentModels ?? (_lowIrradiationDetectionContentModels = _parameterModelFactory.Build<LowIrradiationDetectionField>().ToList());

        /// <summary>
        /// DC pre-charge uses digital outputs, and the list is cached until the option module
        /// device changes.
        /// </summary>
        public IEnumerable<IIoParameterModel> DCPreChargeIOContentModels =>
            _dCPreChargeIOContentModels ?? (_dCPreChargeIOContentModels =
                _ioParameterModelFactory.Build<DCPreChargeIOField>(IoDirection.Output, IoType.Digital).ToList());

        /// <summary>
        /// AC power supply uses digital inputs, cached the same way.
        /// </summary>
        public IEnumerable<IIoParameterModel> ACPowerSupplyIOContentModels =>
            _aCPowerSupplyIOContentModels ?? (_aCPowerSupplyIOContentModels =
                _ioParameterModelFactory.Build<ACPowerSupplyIOField>(IoDirection.Input, IoType.Digital).ToList());

        /// <summary>
        /// Rebuilt on each read; the override matches by caption text, so a model whose caption
        /// differs keeps its own list and type. Offers modes 0 to 2 only.
        /// </summary>
        public IEnumerable<IParameterModel> IrradiationSensorControlModeContentModels
        {
            get {
                List<IParameterModel> pVSupplySetupIrrSensorModeContentModels = _parameterModelFactory.Build<IrradiationSensorControlModeField>().ToList();

                foreach (var parameterModel in pVSupplySetupIrrSensorModeContentModels)
                {
                    if (parameterModel.Caption == "Irradiation Sensor Mode")
                    {
                        List<NullableKeyValuePair<long, string>> irrSensorMode = new List<NullableKeyValuePair<long, string>> {
                            new NullableKeyValuePair<long, string>(0, "Disabled (0)"),
                            new NullableKeyValuePair<long, string>(1, "Enabled Always (1)"),
                            new NullableKeyValuePair<long, string>(2, "Enabled on run command (2)")
                        };

                        parameterModel.OverrideMnemonicCaptionList(irrSensorMode);
                        parameterModel.OverrideType(ParameterType.Enum);
                    }
                }

                return pVSupplySetupIrrSensorModeContentModels;
            }
        }

        /// <summary>
        /// Same as IrradiationSensorControlModeContentModels, but every model is read-only and
        /// value 3 is added, so the DC view can show the mode written when
        /// IsLowIrradiationBySensorDcRequired is 1.
        /// </summary>
        public IEnumerable<IParameterModel> IrradiationSensorControlModeDcContentModels
        {
            get {
                List<IParameterModel> pVSupplySetupIrrSensorModeContentModels = _parameterModelFactory.Build<IrradiationSensorControlModeField>().ToList();

                foreach (var parameterModel in pVSupplySetupIrrSensorModeContentModels)
                {
                    parameterModel.DisplayMode = DisplayMode.ReadOnly;
                    if (parameterModel.Caption == "Irradiation Sensor Mode")
                    {
                        List<NullableKeyValuePair<long, string>> irrSensorMode = new List<NullableKeyValuePair<long, string>> {
                            new NullableKeyValuePair<long, string>(0, "Disabled (0)"),
                            new NullableKeyValuePair<long, string>(1, "Enabled Always (1)"),
                            new NullableKeyValuePair<long, string>(2, "Enabled on run command (2)"),
                            new NullableKeyValuePair<long, string>(3, "Low irradiation (3)")
                        };

                        parameterModel.OverrideMnemonicCaptionList(irrSensorMode);
                        parameterModel.OverrideType(ParameterType.Enum);
                    }
                }

                return pVSupplySetupIrrSensorModeContentModels;
            }
        }

        /// <summary>
        /// Built once and then reused, like LowIrradiationDetectionContentModels.
        /// </summary>
        public IEnumerable<IParameterModel> IrradiationSensorControlContentModels =>
            _irradiationSensorControlContentModels ?? (_irradiationSensorControlContentModels = _parameterModelFactory.Build<IrradiationSensorControlField>().ToList());

        /// <summary>
        /// Irradiation sensor analog inputs, cleared by the sensor mode, supply type and AC supply
        /// handlers.
        /// </summary>
        public IEnumerable<IIoParameterModel> IrradiationSensorAnaInContentModels =>
            _irradiationSensorAnaInContentModels ?? (_irradiationSensorAnaInContentModels =
                _ioParameterModelFactory.Build<IrradiationSensorAnaInField>(IoDirection.Input, IoType.Analog).ToList());

        /// <summary>
        /// Irradiation sensor digital outputs, cleared by the same handlers as the analog inputs.
        /// </summary>
        public IEnumerable<IIoParameterModel> IrradiationSensorDigOutContentModels =>
            _irradiationSensorDigOutContentModels ?? (_irradiationSensorDigOutContentModels =
                _ioParameterModelFactory.Build<IrradiationSensorDigOutField>(IoDirection.Output, IoType.Digital).ToList());

        /// <summary>
        /// Uses BuildMonitored and marks every model read-only; since the list is rebuilt on each
        /// read, the online state handler's notification hands views fresh models.
        /// </summary>
        public IEnumerable<IParameterModel> PowerSupplyMonitoringContentModels
        {
            get
            {
                List<IParameterModel> parameterModels = _parameterModelFactory.BuildMonitored<PowerSupplyMonitoringField>().ToList();
                foreach (var parameterModel in parameterModels)
                {
                    parameterModel.DisplayMode = DisplayMode.ReadOnly;
                }

                return parameterModels;
            }
        }

        /// <summary>
        /// Also rebuilt on each read with every model set read-only, but built with Build rather
        /// than BuildMonitored.
        /// </summary>
        public IEnumerable<IParameterModel> PowerSupplyMonitoringBitsContentModels
        {
            get
            {
                List<IParameterModel> parameterModels = _parameterModelFactory.Build<PowerSupplyMonitoringBitsField>().ToList();
                foreach (var parameterModel in parameterModels)
                {
                    parameterModel.DisplayMode = DisplayMode.ReadOnly;
                }

                return parameterModels;
            }
        }

        /// <summary>
        /// A connect or disconnect makes both monitoring lists be read and rebuilt.
        /// </summary>
        private void OnDeviceOnlineStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(PowerSupplyMonitoringBitsContentModels));
            RaisePropertyChanged(nameof(PowerSupplyMonitoringContentModels));
        }

        /// <summary>
        /// Detaches the online state handler from the device; the null check guards a device that
        /// was never supplied.
        /// </summary>
        public void Dispose()
        {
            if (_connectDevice != null)
            {
                _connectDevice.OnlineStateChanged -= OnDeviceOnlineStateChanged;
            }
        }
    }
}
