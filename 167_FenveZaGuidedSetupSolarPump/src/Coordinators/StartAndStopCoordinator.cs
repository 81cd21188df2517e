/*
 * Coordinates the start-and-stop part of a solar pump guided setup. It builds the parameter and
 * digital-input models the views bind to, and it exposes yes/no flags and applicability properties
 * that decide which sections are shown. Four long flags are loaded from per-device settings in the
 * constructor. Each flag's change callback writes the flag back, adjusts a linked parameter or
 * clears input selections, and then raises notifications. Value changes on the auto-mode reference
 * and pipe-fill mode parameters, option-module device changes and device online-state changes also
 * drive notifications. The flow-switch input models serve both the no-flow switch and pipe-fill
 * mode 2, so their selections are cleared only when neither uses them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.SolarPump.Configuration;
using FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual;
using FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.Coordinators
{
    /// <summary>
    /// Notifications go through SetProperty and RaisePropertyChanged from CoordinatorBase; Dispose
    /// detaches this instance from the device's online-state event.
    /// </summary>
    public sealed class StartAndStopCoordinator : CoordinatorBase, IStartAndStopCoordinator
    {
        private readonly IParameter _pidDisabledParameter;
        private readonly IParameter _pipeFillModeParameter;
        private readonly IParameterModelFactory2 _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        /// <summary>
        /// Setting keys for the four per-device flags; each is read once in the constructor and
        /// rewritten as a string by the matching OnChanged method.
        /// </summary>
        private readonly string _wakeAndSleepPreSleepSetting = "18D7749E-B3D3-42E8-ABBD-E936CFFC64BF";
        private readonly string _tankLevelHighSwitchSetting = "96030776-8A69-4EA0-A7A4-332CC448F336";
        private readonly string _noFlowSwitchSetting = "9A99ACD0-991F-46EF-8FBE-B48AF8D4A924";
        private readonly string _timerSchedulingInputSetting = "D256258D-5B60-479D-BCF2-9BD942488161";

        /// <summary>
        /// Flags hold 0 for no and 1 for yes; every Applicable property tests for exactly 1, so any
        /// other stored value counts as no.
        /// </summary>
        private long _isWakeAndSleepPreSleepRequired;
        private long _isTankLevelHighSwitchRequired;
        private long _isNoFlowSwitchRequired;
        private long _isTimerScheduleInputRequired;

        /// <summary>
        /// Either may be null when the repository lacks the parameter; every write uses ?. so a
        /// missing parameter is simply skipped.
        /// </summary>
        private readonly IParameter _wakeAndSleepPreSleepBoostParameter;
        private readonly IParameter _noFlowSwitchStopDelayParameter;

        /// <summary>
        /// Lazy caches filled on first read by the matching property. Only the three IO caches are
        /// reset, by the option-module handler, so the rest are built once per coordinator.
        /// </summary>
        private IEnumerable<IParameterModel> _pipeFillContentContentModels;
        private IEnumerable<IParameterModel> _wakeAndSleepContentModels;
        private IEnumerable<IParameterModel> _wakeAndSleepPreSleepContentModels;
        private IEnumerable<IIoParameterModel> _flowSwitchIoContentModels;
        private IEnumerable<IParameterModel> _tankLevelHighSwitchContentModels;
        private IEnumerable<IIoParameterModel> _tankLevelHighSwitchIoContentModels;
        private IEnumerable<IParameterModel> _noFlowSwitchContentModels;
        private IEnumerable<IIoParameterModel> _timerSchedulingInputIoContentModels;
        private readonly IConnectDevice _connectDevice;

        public StartAndStopCoordinator(
            IParameterModelFactory2 parameterModelFactory,
            IIoParameterModelFactory ioParameterModelFactory,
            ISettingsProvider settingsProvider,
            IOptionModuleService optionModuleService,
            ISolarPumpConfiguration configuration,
            ICachedParameterRepository cachedParameterRepository,
            IConnectDevice connectDevice
        )
        {
            _parameterModelFactory = parameterModelFactory;
            _settingsProvider = settingsProvider;
            _ioParameterModelFactory = ioParameterModelFactory;
            _connectDevice = connectDevice;

            // The auto-mode reference select parameter; its Value changes re-evaluate
            // PIDDisabledSwitchFeatureOff.
            _pidDisabledParameter = cachedParameterRepository.Parameter(AutoModeReferenceSelectField.AutoModeReferenceSelect);
            if (_pidDisabledParameter != null)
            {
                // Removing before adding keeps this instance's handler attached at most once.
                _pidDisabledParameter.PropertyChanged -= PidDisabledParameterOnPropertyChanged;
                _pidDisabledParameter.PropertyChanged += PidDisabledParameterOnPropertyChanged;
            }

            _pipeFillModeParameter = cachedParameterRepository.Parameter(PipeFillingSetupModeField.PipeFillMode);
            if (_pipeFillModeParameter != null)
            {
                _pipeFillModeParameter.PropertyChanged -= NoFlowParameterOnPropertyChanged;
                _pipeFillModeParameter.PropertyChanged += NoFlowParameterOnPropertyChanged;
            }

            // Dropping the IO caches and raising notifications makes bound views read the
            // properties again, which rebuilds the models from the IO factory on the next get.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                _flowSwitchIoContentModels = null;
                _tankLevelHighSwitchIoContentModels = null;
                _timerSchedulingInputIoContentModels = null;
                RaisePropertyChanged(nameof(FlowSwitchIoContentModels));
                RaisePropertyChanged(nameof(TankLevelHighSwitchIoContentModels));
                RaisePropertyChanged(nameof(TimerSchedulingInputIoContentModels));
            };

            _wakeAndSleepPreSleepBoostParameter = cachedParameterRepository.Parameter(PreSleepBoostSetupField.PID_PreSleepBoost);
            _noFlowSwitchStopDelayParameter = cachedParameterRepository.Parameter(NoFlowSetupField.NoFlowSwitchStopDelay);

            // Missing settings default to 0, so a device with no stored value starts with every
            // optional control not applicable.
            _isWakeAndSleepPreSleepRequired = _settingsProvider.ReadDeviceSetting<long>(_wakeAndSleepPreSleepSetting, 0L);
            _isTankLevelHighSwitchRequired = _settingsProvider.ReadDeviceSetting<long>(_tankLevelHighSwitchSetting, 0L);
            _isNoFlowSwitchRequired = _settingsProvider.ReadDeviceSetting<long>(_noFlowSwitchSetting, 0L);
            _isTimerScheduleInputRequired = _settingsProvider.ReadDeviceSetting<long>(_timerSchedulingInputSetting, 0L);

            // Detached again in Dispose.
            _connectDevice.OnlineStateChanged += OnDeviceOnlineStateChanged;
        }

        #region PID Disabled

        private void PidDisabledParameterOnPropertyChanged(object sender1, PropertyChangedEventArgs f)
        {
            // Only Value changes matter; any other property notification from the parameter is
            // ignored.
            if (!Equals(f.PropertyName, nameof(IParameter.Value)))
            {
                return;
            }

            RaisePropertyChanged(nameof(PIDDisabledSwitchFeatureOff));
        }

        /// <summary>
        /// True when the auto-mode reference select parameter holds value 2.
        /// </summary>
        public bool PIDDisabledSwitchFeatureOff => _pidDisabledParameter?.GetValue() == (PValue) 2;

        #endregion

        #region No Flow in pipe fill

        private void NoFlowParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof here yields "Value", so this is the same filter as in the PID handler.
            if (!Equals(e.PropertyName, nameof(_pipeFillModeParameter.Value)))
            {
                return;
            }

            RaisePropertyChanged(nameof(PipeFillContentApplicable));
            RaisePropertyChanged(nameof(NoFlowInPipeFillSwitchFeatureApplicable));

            // Example: mode goes from 2 to 1 while IsNoFlowSwitchRequired is 0; no feature uses
            // the flow switch input any more, so its selections are cleared. If the no-flow flag
            // is 1 the selection is kept. Reading FlowSwitchIoContentModels builds the cache if it
            // was empty.
            if (!NoFlowInPipeFillSwitchFeatureApplicable && IsNoFlowSwitchRequired == 0)
            {
                foreach (var flowSwitchIoContentModel in FlowSwitchIoContentModels)
                {
                    flowSwitchIoContentModel.ResetSelectedItem();
                }
            }
        }

        /// <summary>
        /// Content shows for any mode other than 0, while the flow-switch variant needs exactly 2;
        /// for mode 1 this is true and the next property false.
        /// </summary>
        public bool PipeFillContentApplicable => _pipeFillModeParameter?.GetValue() != (PValue) 0;

        public bool NoFlowInPipeFillSwitchFeatureApplicable => _pipeFillModeParameter?.GetValue() == (PValue) 2;

        #endregion

        #region Wake And Sleep Pre-Sleep Control Setup

        /// <summary>
        /// The setter passes IsWakeAndSleepPreSleepRequiredOnChanged to SetProperty as the change
        /// callback; the other three flags follow the same pattern.
        /// </summary>
        public long IsWakeAndSleepPreSleepRequired
        {
            get { return _isWakeAndSleepPreSleepRequired; }
            set
            {
                SetProperty(ref _isWakeAndSleepPreSleepRequired, value, nameof(IsWakeAndSleepPreSleepRequired),
                    IsWakeAndSleepPreSleepRequiredOnChanged);
            }
        }

        /// <summary>
        /// Persists the flag first, then sets the pre-sleep boost: 0 writes 0.00 and 1 writes 3.00;
        /// any other value is saved but leaves the parameter as it was.
        /// </summary>
        private void IsWakeAndSleepPreSleepRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_wakeAndSleepPreSleepSetting, IsWakeAndSleepPreSleepRequired.ToString());
            if (IsWakeAndSleepPreSleepRequired == 0)
            {
                _wakeAndSleepPreSleepBoostParameter?.SetValue((PValue) 0.00M);
            }
            else if (IsWakeAndSleepPreSleepRequired == 1)
            {
                _wakeAndSleepPreSleepBoostParameter?.SetValue((PValue) 3.00M);
            }

            RaisePropertyChanged(nameof(WakeAndSleepPreSleepControlSetupApplicable));
        }

        public bool WakeAndSleepPreSleepControlSetupApplicable => IsWakeAndSleepPreSleepRequired == 1;

        #endregion

        #region Tank Level High Switch Control Setup

        public long IsTankLevelHighSwitchRequired
        {
            get { return _isTankLevelHighSwitchRequired; }
            set
            {
                SetProperty(ref _isTankLevelHighSwitchRequired, value, nameof(IsTankLevelHighSwitchRequired),
                    IsTankLevelHighSwitchRequiredOnChanged);
            }
        }

        /// <summary>
        /// Turning the switch off clears the chosen tank-level inputs; turning it on keeps any
        /// earlier selection. The notifications then let views refresh the inputs and show or hide
        /// the section.
        /// </summary>
        private void IsTankLevelHighSwitchRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_tankLevelHighSwitchSetting, IsTankLevelHighSwitchRequired.ToString());
            if (IsTankLevelHighSwitchRequired == 0)
            {
                foreach (var tankLevelHighSwitchIoContentModel in TankLevelHighSwitchIoContentModels)
                {
                    tankLevelHighSwitchIoContentModel.ResetSelectedItem();
                }
            }

            RaisePropertyChanged(nameof(TankLevelHighSwitchIoContentModels));
            RaisePropertyChanged(nameof(TankLevelHighSwitchControlSetupApplicable));
        }

        public bool TankLevelHighSwitchControlSetupApplicable => IsTankLevelHighSwitchRequired == 1;

        #endregion

        #region No-Flow Switch Control Setup

        public long IsNoFlowSwitchRequired
        {
            get { return _isNoFlowSwitchRequired; }
            set
            {
                SetProperty(ref _isNoFlowSwitchRequired, value, nameof(IsNoFlowSwitchRequired), IsNoFlowSwitchRequiredOnChanged);
            }
        }

        private void IsNoFlowSwitchRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_noFlowSwitchSetting, IsNoFlowSwitchRequired.ToString());
            // Example: setting 1 writes a stop delay of 10.0 and leaves input selections alone;
            // setting 0 writes 0.0 and clears the flow-switch selections unless pipe fill mode 2
            // still relies on that input. Other values change neither.
            switch (IsNoFlowSwitchRequired)
            {
                case 0:
                    _noFlowSwitchStopDelayParameter?.SetValue((PValue) 0.0M);
                    if (!NoFlowInPipeFillSwitchFeatureApplicable)
                    {
                        foreach (var flowSwitchIoContentModel in FlowSwitchIoContentModels)
                        {
                            flowSwitchIoContentModel.ResetSelectedItem();
                        }
                    }

                    break;
                case 1:
                    _noFlowSwitchStopDelayParameter?.SetValue((PValue) 10.0M);
                    break;
            }

            RaisePropertyChanged(nameof(FlowSwitchIoContentModels));
            RaisePropertyChanged(nameof(NoFlowSwitchControlSetupApplicable));
        }

        public bool NoFlowSwitchControlSetupApplicable => IsNoFlowSwitchRequired == 1;

        #endregion

        #region Timer Schedule Input Control Setup

        public long IsTimerSchedulingInputRequired
        {
            get { return _isTimerScheduleInputRequired; }
            set
            {
                SetProperty(ref _isTimerScheduleInputRequired, value, nameof(IsTimerSchedulingInputRequired),
                    IsTimerScheduleInputRequiredOnChanged);
            }
        }

        /// <summary>
        /// Unlike the other flags, the timer input selections are cleared on every change, whether
        /// the flag turns on or off.
        /// </summary>
        private void IsTimerScheduleInputRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_timerSchedulingInputSetting, IsTimerSchedulingInputRequired.ToString());
            foreach (var timerSchedulingInputIoContentModel in TimerSchedulingInputIoContentModels)
            {
                timerSchedulingInputIoContentModel.ResetSelectedItem();
            }

            RaisePropertyChanged(nameof(TimerSchedulingInputIoContentModels));
            RaisePropertyChanged(nameof(TimerSchedulingInputControlSetupApplicable));
        }

        public bool TimerSchedulingInputControlSetupApplicable => IsTimerSchedulingInputRequired == 1;

        #endregion

        #region Parameter Content Models

        /// <summary>
        /// ToList materialises the models once, so later reads return the same instances instead of
        /// enumerating the factory again.
        /// </summary>
        public IEnumerable<IParameterModel> WakeAndSleepContentModels =>
            _wakeAndSleepContentModels ??= _parameterModelFactory.Build<WakeAndSleepSetupField>().ToList();

        public IEnumerable<IParameterModel> WakeAndSleepPreSleepContentModels =>
            _wakeAndSleepPreSleepContentModels ??= _parameterModelFactory.BuildMonitored<PreSleepBoostSetupField>().ToList();

        /// <summary>
        /// Not cached: each read builds fresh models and re-applies the overrides below, so changes
        /// made to a previous set are not kept.
        /// </summary>
        public IEnumerable<IParameterModel> PipeFillModeContentModels
        {
            get
            {
                var parameterModels = _parameterModelFactory.Build<PipeFillingSetupModeField>().ToList();
                if (parameterModels is null)
                {
                    return Enumerable.Empty<IParameterModel>();
                }

                foreach (var parameterModel in parameterModels)
                {
                    // Matching is by menu and number, so only parameter 30.68 becomes a
                    // three-entry enum and only 1.27 gets a new caption; if either is absent
                    // nothing changes.
                    if (parameterModel.MenuNumber == 30 && parameterModel.Number == 68)
                    {
                        var nullableKeyValuePairs = new List<NullableKeyValuePair<long, string>>
                        {
                            new NullableKeyValuePair<long, string>(0, "Disabled (0)"),
                            new NullableKeyValuePair<long, string>(1, "Fill to feedback level (1)"),
                            new NullableKeyValuePair<long, string>(2, "Fill to flow switch (2)")
                        };
                        parameterModel.OverrideMnemonicCaptionList(nullableKeyValuePairs);
                        parameterModel.OverrideType(ParameterType.Enum);
                    }

                    if (parameterModel.MenuNumber == 1 && parameterModel.Number == 27)
                    {
                        parameterModel.Caption = "Pipe Fill Reference";
                    }
                }

                return parameterModels;
            }
        }

        public IEnumerable<IParameterModel> PipeFillContentModels =>
            _pipeFillContentContentModels ??= _parameterModelFactory.BuildMonitored<PipeFillingSetupField>().ToList();

        /// <summary>
        /// Flow-switch inputs are restricted to digital inputs, as are the tank-level and timer
        /// inputs below.
        /// </summary>
        public IEnumerable<IIoParameterModel> FlowSwitchIoContentModels =>
            _flowSwitchIoContentModels ??=
                _ioParameterModelFactory.Build<FlowSwitchIOField>(IoDirection.In, IoType.Digital).ToList();

        public IEnumerable<IParameterModel> TankLevelHighSwitchContentModels =>
            _tankLevelHighSwitchContentModels ??= _parameterModelFactory.Build<TankLevelHighSetupField>().ToList();

        public IEnumerable<IIoParameterModel> TankLevelHighSwitchIoContentModels =>
            _tankLevelHighSwitchIoContentModels ??=
                _ioParameterModelFactory.Build<TankLevelHighSwitchIoField>(IoDirection.In, IoType.Digital).ToList();

        public IEnumerable<IParameterModel> NoFlowSwitchContentModels =>
            _noFlowSwitchContentModels ??= _parameterModelFactory.Build<NoFlowSetupField>().ToList();

        public IEnumerable<IIoParameterModel> TimerSchedulingInputIoContentModels =>
            _timerSchedulingInputIoContentModels ??=
                _ioParameterModelFactory.Build<TimerSchedulingIoField>(IoDirection.In, IoType.Digital).ToList();

        /// <summary>
        /// Rebuilt on every read, so the online-state handler's notification hands views fresh
        /// models. Every entry is forced read-only, and parameter 30.3 is shown as an enum with
        /// eight captioned states.
        /// </summary>
        public IEnumerable<IParameterModel> StartAndStopMonitoringContentModels
        {
            get
            {
                var parameterModels = _parameterModelFactory.BuildMonitored<StartAndStopMonitoringField>().ToList();
                if (parameterModels is null)
                {
                    return Enumerable.Empty<IParameterModel>();
                }

                foreach (var parameterModel in parameterModels)
                {
                    // Monitoring values are display-only here, whatever the parameter's own access
                    // allows.
                    parameterModel.DisplayMode = Common.WPFUserControls.Parameters.DisplayMode.AlwaysReadOnly;
                    if (parameterModel.MenuNumber == 30 && parameterModel.Number == 3)
                    {
                        var nullableKeyValuePairs = new List<NullableKeyValuePair<long, string>>
                        {
                            new NullableKeyValuePair<long, string>(0, "Stop (0)"),
                            new NullableKeyValuePair<long, string>(1, "Sleeping (1)"),
                            new NullableKeyValuePair<long, string>(2, "Waking (2)"),
                            new NullableKeyValuePair<long, string>(3, "Pipe Fill (3)"),
                            new NullableKeyValuePair<long, string>(4, "Running Auto (4)"),
                            new NullableKeyValuePair<long, string>(5, "Running Manual (5)"),
                            new NullableKeyValuePair<long, string>(6, "Pre-sleep (6)"),
                            new NullableKeyValuePair<long, string>(7, "Cleaning (7)")
                        };
                        parameterModel.OverrideMnemonicCaptionList(nullableKeyValuePairs);
                        parameterModel.OverrideType(ParameterType.Enum);
                    }
                }

                return parameterModels;
            }
        }

        /// <summary>
        /// Same rebuild-on-read pattern as the monitoring list, with every entry read-only and no
        /// caption or type overrides.
        /// </summary>
        public IEnumerable<IParameterModel> StartAndStopMonitoringBitsContentModels
        {
            get
            {
                var parameterModels = _parameterModelFactory.BuildMonitored<StartAndStopMonitoringBitsField>().ToList();
                if (parameterModels is null)
                {
                    return Enumerable.Empty<IParameterModel>();
                }

                foreach (var parameterModel in parameterModels)
                {
                    parameterModel.DisplayMode = Common.WPFUserControls.Parameters.DisplayMode.AlwaysReadOnly;
                }

                return parameterModels;
            }
        }

        #endregion

        /// <summary>
        /// Only the two monitoring lists are refreshed; since their getters do not cache, bound
        /// views receive newly built models after the device goes online or offline.
        /// </summary>
        private void OnDeviceOnlineStateChanged(object sender, System.EventArgs e)
        {
            RaisePropertyChanged(nameof(StartAndStopMonitoringBitsContentModels));
            RaisePropertyChanged(nameof(StartAndStopMonitoringContentModels));
        }

        /// <summary>
        /// Call when the coordinator is no longer used so the device stops raising online-state
        /// changes into it.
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
