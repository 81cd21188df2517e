/*
 * Drives the volume and flow step of a guided pump setup. It holds two flags, whether a flow meter
 * is fitted and whether low-flow stop is wanted, saves both as device settings, and lazily builds
 * the parameter and I/O models the view binds to. The constructor reads the saved flags and hooks
 * change events on the flow meter source parameter, the scaling setting and the option module
 * service. Those handlers and the property setters drop cached model lists and raise
 * PropertyChanged, so the next read rebuilds them. A flow meter source value of 1 selects the
 * analog path and 0 the pulsed path, and both paths share one I/O model cache.
 */
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.PumpAndFlow.Fields.VolumeAndFlow;
    using FenveZa.GuidedSetup.PumpAndFlow.Functions.InputOutput;
    using FenveZa.GuidedSetup.PumpAndFlow.Properties;
    using FenveZa.GuidedSetup.PumpAndFlow.Settings;
    using FenveZa.GuidedSetup.Shared.Coordinators;
    using FenveZa.GuidedSetup.Shared.DataModel;
    using FenveZa.GuidedSetup.Shared.Enums;
    using FenveZa.GuidedSetup.Shared.Events;
    using FenveZa.GuidedSetup.Shared.ExtensionMethods;
    using FenveZa.GuidedSetup.Shared.Factories;
    using FenveZa.GuidedSetup.Shared.Models.Io;
    using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
    using static FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods.SettingsProviderExtensions;
    using Factories = FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

    /// <inheritdoc cref="IVolumeAndFlowSetupCoordinator" />
    public sealed class VolumeAndFlowSetupCoordinator : CoordinatorBase, IVolumeAndFlowSetupCoordinator
    {
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly Factories.IParameterModelFactory _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IVolumeAndFlowScalingSetting _volumeAndFlowScalingSetting;
        private readonly IInputOutputFunctions _inputOutputFunctions;
        private readonly IParameter _lowFlowMeterStopDelayParameter;
        private readonly IParameter _flowMeterTypeParameter;
        /// <summary>
        /// Key for the fitted flag in the device settings; it is read in the constructor and
        /// written by IsAFlowMeterFittedOnChanged.
        /// </summary>
        private readonly string _flowMeterFittedSelectionSetting = "FF9F0CF8-59CE-48D2-BB9B-C8A30D68A0F6";
        /// <summary>
        /// Key for the low-flow flag in the device settings; it is read in the constructor and
        /// written by IsLowFlowDetectionRequiredOnChanged.
        /// </summary>
        private readonly string _lowFlowStopSelectionSetting = "6320753D-7BBC-4E9A-BC78-FCB14D3A0099";
        /// <summary>
        /// Kept as a long, not a bool: FlowMeterConfigurationApplicable compares it with 1L, so any
        /// value other than 1 counts as not fitted.
        /// </summary>
        private long _isFlowMeterFitted;
        /// <summary>
        /// Despite the name, holds whichever I/O model list was built last, analog or pulsed; null
        /// makes the next read of FlowMeterIoModels build it again.
        /// </summary>
        private IEnumerable<IIoParameterModel> _pulsedFlowMeterIoModels;
        private IEnumerable<IParameterModel> _flowScalingModels;
        private IEnumerable<IParameterModel> _volumeScalingModels;
        private long _isLowFlowDetectionRequired;
        private IEnumerable<IParameterModel> _lowFlowStopModels;
        private IEnumerable<IParameterModel> _volumeScalingAnalogMinMaxModels;
        private IEnumerable<IParameterModel> _volumeScalingAnalogTimeBaseModels;

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeAndFlowSetupCoordinator"/> class.
        /// </summary>
        /// <param name="ioParameterModelFactory">The I/O parameter model factory.</param>
        /// <param name="parameterModelFactory">The parameter model factory.</param>
        /// <param name="settingsProvider">The settings provider.</param>
        /// <param name="cachedParameterRepository">The cached parameter repository.</param>
        /// <param name="volumeAndFlowScalingSetting">The volume and flow scaling setting.</param>
        /// <param name="optionModuleService">The option module data service.</param>
        /// <param name="inputOutputFunctions">The input/output functions.</param>
        public VolumeAndFlowSetupCoordinator(IIoParameterModelFactory ioParameterModelFactory, Factories.IParameterModelFactory parameterModelFactory, ISettingsProvider settingsProvider, ICachedParameterRepository cachedParameterRepository, IVolumeAndFlowScalingSetting volumeAndFlowScalingSetting, IOptionModuleService optionModuleService, IInputOutputFunctions inputOutputFunctions)
        {
            _ioParameterModelFactory = ioParameterModelFactory;
            _parameterModelFactory = parameterModelFactory;
            _settingsProvider = settingsProvider;
            _volumeAndFlowScalingSetting = volumeAndFlowScalingSetting;
            _inputOutputFunctions = inputOutputFunctions;

            // Both flags default to 0 when nothing is stored, so a new device starts with no flow
            // meter and no low-flow detection.
            _isFlowMeterFitted = _settingsProvider.ReadDeviceSetting(_flowMeterFittedSelectionSetting, 0L);
            _isLowFlowDetectionRequired = _settingsProvider.ReadDeviceSetting(_lowFlowStopSelectionSetting, 0L);

            // A different option module device can offer different I/O, so the I/O model cache is
            // dropped; no PropertyChanged is raised here, so the view sees new models only on its
            // next read.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) => _pulsedFlowMeterIoModels = null;
            _flowMeterTypeParameter = cachedParameterRepository.Parameter(FlowMeterSourceField.CmdqFlowMeterSourceSelect);

            // The source select parameter may be missing. In that case the type selection stays
            // off, FlowMeterTypeModels stays null, and every analog check is false, which leaves
            // the pulsed path.
            if (_flowMeterTypeParameter is not null)
            {
                _flowMeterTypeParameter.PropertyChanged += this.FlowMeterTypeParameterOnPropertyChanged;
                // Materialized once with ToList, because this property has no setter and is never
                // rebuilt.
                this.FlowMeterTypeModels = _parameterModelFactory.Build(FlowMeterSourceField.CmdqFlowMeterSourceSelect).ToList();
                this.FlowMeterTypeSelectionApplicable = true;
            }

            // May be null; every write to it uses ?. so a missing delay parameter is skipped.
            _lowFlowMeterStopDelayParameter = cachedParameterRepository.Parameter(LowFlowStopField.CmdqLowFlowMeterStopDelay);
            _volumeAndFlowScalingSetting.PropertyChanged += this.VolumeAndFlowScalingSettingOnPropertyChanged;
        }

        private void VolumeAndFlowScalingSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The low-flow threshold shows the flow scaling unit. Dropping the cache lets the next
            // read pick up the new symbol. The analog min/max models are built with the same
            // symbol and are refreshed the same way.
            if (Equals(e.PropertyName, nameof(IVolumeAndFlowScalingSetting.FlowScalingUnitSelectedSymbol)))
            {
                this._lowFlowStopModels = null;
                this.RaisePropertyChanged(nameof(this.LowFlowStopModels));
                this._volumeScalingAnalogMinMaxModels = null;
                this.RaisePropertyChanged(nameof(this.VolumeScalingAnalogMinMaxModels));
            }
        }

        /// <inheritdoc />
        public bool FlowMeterTypeSelectionApplicable { get; }

        /// <inheritdoc />
        public IEnumerable<IParameterModel> FlowMeterTypeModels { get; }

        /// <inheritdoc />
        public long IsAFlowMeterFitted
        {
            get => this._isFlowMeterFitted;
            // SetProperty is given the callback that saves the new flag and clears the state that
            // depends on it.
            set => this.SetProperty(ref this._isFlowMeterFitted, value, nameof(IsAFlowMeterFitted), IsAFlowMeterFittedOnChanged);
        }

        /// <inheritdoc />
        public bool FlowMeterConfigurationApplicable => this.IsAFlowMeterFitted == 1L;

        /// <inheritdoc />
        public IEnumerable<IIoParameterModel> FlowMeterIoModels
        {
            get
            {
                // Configure analog flow meter.
                if (this.FlowMeterTypeSelectionApplicable && _flowMeterTypeParameter?.Value is PValue flowSource && flowSource == decimal.One)
                {
                    // The analog branch returns the cached list as it is, whichever branch built
                    // it; FlowMeterTypeParameterOnPropertyChanged clears the cache when the source
                    // changes, which keeps this return in step with the selected type.
                    if (this._pulsedFlowMeterIoModels is not null)
                    {
                        return this._pulsedFlowMeterIoModels;
                    }

                    this._pulsedFlowMeterIoModels = new List<IIoParameterModel>
                        {
                            _ioParameterModelFactory.Build<FlowMeterInputIoField>(FlowMeterInputIoField.CmdqFlowMeterAnalogInput, IoDirection.Input, IoType.Analog)
                        };

                    // Only the analog input gets a SelectedItemChanged subscription, because the
                    // mode models depend on which analog input is chosen; the type change handler
                    // removes these subscriptions before it drops the cache.
                    foreach (var ioModel in _pulsedFlowMeterIoModels)
                    {
                        ioModel.SelectedItemChanged += this.FlowMeterAnalogInputIoModelOnSelectedItemChanged;
                    }

                    return _pulsedFlowMeterIoModels;
                }

                // Configure pulsed flow meter.
                return this._pulsedFlowMeterIoModels ??= new List<IIoParameterModel>
                    {
                        _ioParameterModelFactory.Build<FlowMeterInputIoField>(FlowMeterInputIoField.CmdqFlowMeterPulseInput, IoDirection.Input, IoType.Digital)
                    };
            }
        }

        /// <inheritdoc />
        public bool FlowMeterAnalogConfigurationApplicable => this.FlowMeterTypeSelectionApplicable && _flowMeterTypeParameter?.Value is PValue flowSource && flowSource == decimal.One;

        /// <inheritdoc />
        public IEnumerable<IParameterModel> VolumeScalingAnalogMinMaxModels
        {
            get
            {
                if (this._volumeScalingAnalogMinMaxModels != null)
                {
                    return this._volumeScalingAnalogMinMaxModels;
                }

                // Every model in the min/max group takes the current flow scaling unit symbol; the
                // cache is cleared when that symbol changes, so the next read picks up the new
                // symbol.
                var minMaxModels = this._parameterModelFactory.Build<VolumeScalingAnalogMinMaxField>().ToList();

                foreach (var model in minMaxModels)
                {
                    model.UnitSymbol = _volumeAndFlowScalingSetting.FlowScalingUnitSelectedSymbol;
                }

                return this._volumeScalingAnalogMinMaxModels = minMaxModels;
            }
        }

        /// <inheritdoc />
        public IEnumerable<IParameterModel> VolumeScalingAnalogTimeBaseModels => this._volumeScalingAnalogTimeBaseModels ??= this._parameterModelFactory.Build<VolumeScalingAnalogTimeBaseField>();

        /// <inheritdoc />
        public IEnumerable<IParameterModel> FlowMeterAnalogInputModeModels
        {
            get
            {
                if (this.FlowMeterTypeSelectionApplicable && _flowMeterTypeParameter?.Value is PValue flowSource && flowSource == decimal.One)
                {
                    // Mnemonic list parameter.
                    if (this.FlowMeterIoModels.FirstOrDefault()?.SelectedItem is { InputParameterData: not null } ioParameter)
                    {
                        // Builds only the one model named by the selected input's mode parameter,
                        // resolved through that input's own lookup function, and keeps the first
                        // result or null.
                        var modelCollection = this._parameterModelFactory.Build(new[] { ioParameter.InputParameterData.ModeParameterName }, ioParameter.FindParameterByNameFunc).ToList().FirstOrDefault();
                        {
                            if (modelCollection is not null)
                            {
                                // Narrows the mnemonic list and display mode to what the selected
                                // input supports, then the caption is replaced with the step's own
                                // text.
                                _inputOutputFunctions.FilterMnemonicCaptionList(ioParameter, modelCollection);
                                _inputOutputFunctions.SetIoDisplayMode(ioParameter, modelCollection);
                                modelCollection.Caption = Resources.VolumeAndFlow_AnalogIoMode_Caption;
                            }
                        }

                        return new[] { modelCollection };
                    }
                }

                // Returned for the pulsed path, for a missing source parameter, or when the first
                // I/O model has no selected item with input parameter data.
                return Enumerable.Empty<IParameterModel>();
            }
        }

        /// <inheritdoc/>
        public bool VolumeScalingUnitSetupApplicable => !this.FlowMeterTypeSelectionApplicable || (_flowMeterTypeParameter?.Value is PValue flowSource && flowSource == decimal.Zero);

        /// <inheritdoc />
        public IEnumerable<IParameterModel> FlowScalingModels => this._flowScalingModels ??= this._parameterModelFactory.Build<FlowScalingField>().ToList();

        /// <inheritdoc />
        public IEnumerable<IParameterModel> VolumeScalingModels => this._volumeScalingModels ??= this._parameterModelFactory.Build<VolumeScalingField>().ToList();

        /// <inheritdoc/>
        public long IsLowFlowDetectionRequired
        {
            get => this._isLowFlowDetectionRequired;
            // The setter hands SetProperty the callback that saves the flag and sets the stop
            // delay.
            set => this.SetProperty(ref this._isLowFlowDetectionRequired, value, nameof(IsLowFlowDetectionRequired), IsLowFlowDetectionRequiredOnChanged);
        }

        /// <inheritdoc />
        public bool LowFlowDetectionConfigurationApplicable => this.IsLowFlowDetectionRequired == 1L;

        /// <inheritdoc />
        public IEnumerable<IParameterModel> LowFlowStopModels
        {
            get
            {
                if (this._lowFlowStopModels != null)
                {
                    return this._lowFlowStopModels;
                }

                // Only the threshold receives the flow scaling unit symbol; other models in the
                // low-flow group, such as the stop delay, keep their own units.
                var lowFlowStopModels = _parameterModelFactory.Build<LowFlowStopField>().ToList();

                // GetParameter may return null when the threshold is not among the built models;
                // in that case no unit is set.
                var lowFlowThreshold = lowFlowStopModels.GetParameter(LowFlowStopField.CmdqLowFlowMeterStopThreshold);
                if (lowFlowThreshold != null)
                {
                    lowFlowThreshold.UnitSymbol = _volumeAndFlowScalingSetting.FlowScalingUnitSelectedSymbol;
                }

                return this._lowFlowStopModels = lowFlowStopModels;
            }
        }

        private void IsLowFlowDetectionRequiredOnChanged()
        {
            // Saved as the string form of the long, for example 1 becomes "1", matching the long
            // the constructor reads back.
            _settingsProvider.WriteDeviceSetting(_lowFlowStopSelectionSetting, this.IsLowFlowDetectionRequired.ToString());

            // Turning detection off zeroes the stop delay, and turning it on sets a starting delay
            // of 5.0; any other value is saved but leaves the delay as it is. For example, setting
            // 1 writes "1", sets the delay to 5.0, and LowFlowDetectionConfigurationApplicable
            // becomes true.
            if (this.IsLowFlowDetectionRequired == 0)
            {
                _lowFlowMeterStopDelayParameter?.SetValue(0.0M);
            }
            else if (this.IsLowFlowDetectionRequired == 1)
            {
                _lowFlowMeterStopDelayParameter?.SetValue(5.0M);
            }

            this.RaisePropertyChanged(nameof(this.LowFlowDetectionConfigurationApplicable));
        }

        private void IsAFlowMeterFittedOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_flowMeterFittedSelectionSetting, this.IsAFlowMeterFitted.ToString());

            // Only the off case clears state; setting the flag to 1 just saves it and refreshes
            // the dependent properties.
            if (this.IsAFlowMeterFitted == 0)
            {
                // If flow meter is not fitted, clear out all pertinent Io parameters.
                foreach (var ioModel in this.FlowMeterIoModels)
                {
                    // Reading FlowMeterIoModels here builds the list first if the cache is empty,
                    // so there are always models to reset.
                    ioModel.ResetSelectedItem();
                }

                // Assigned through the property rather than the field, so the low-flow callback
                // can save 0 and zero the delay. The next line also zeroes the delay directly, so
                // the delay is cleared even if the callback is not reached for an unchanged value.
                IsLowFlowDetectionRequired = 0;
                _lowFlowMeterStopDelayParameter?.SetValue(0.0M);
            }

            this.RaisePropertyChanged(nameof(this.FlowMeterIoModels));
            this.RaisePropertyChanged(nameof(this.FlowMeterConfigurationApplicable));
        }

        private void FlowMeterTypeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the parameter's Value switches the flow meter path; other property
            // notifications are ignored.
            if (Equals("Value", e.PropertyName))
            {
                // 1 selects analog, so the pulsed flow and volume scaling models go back to their
                // defaults; any other value resets the I/O selections instead.
                if (_flowMeterTypeParameter.Value == (PValue)decimal.One)
                {
                    // If flow meter type is now analog, clear out all pertinent pulsed parameters.
                    foreach (var parameterModel in FlowScalingModels.Union(VolumeScalingModels))
                    {
                        // Union combines both scaling groups so each model is reset only once,
                        // even if it appears in both.
                        parameterModel.ToDefault();
                    }
                }
                else
                {
                    // If flow meter type is now pulsed, clear out all pertinent Io parameters.
                    foreach (var ioModel in this.FlowMeterIoModels)
                    {
                        // While the cache is filled, these are still the models built for the
                        // previous type, because the cache is cleared only after this loop.
                        ioModel.ResetSelectedItem();
                    }
                }

                // The subscriptions are removed before the cache is dropped, so discarded analog
                // models no longer trigger mode refreshes; the list is built for the new type on
                // the next read.
                foreach (var ioModel in this._pulsedFlowMeterIoModels ?? Enumerable.Empty<IIoParameterModel>())
                {
                    ioModel.SelectedItemChanged -= this.FlowMeterAnalogInputIoModelOnSelectedItemChanged;
                }

                _pulsedFlowMeterIoModels = null;

                // Raised after the cache is cleared, so bound views read again and get models for
                // the new type.
                this.RaisePropertyChanged(nameof(this.VolumeScalingUnitSetupApplicable));
                this.RaisePropertyChanged(nameof(this.FlowMeterIoModels));
                this.RaisePropertyChanged(nameof(this.FlowMeterAnalogInputModeModels));
                this.RaisePropertyChanged(nameof(this.FlowMeterAnalogConfigurationApplicable));
            }
        }

        private void FlowMeterAnalogInputIoModelOnSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs e)
        {
            // Each analog input has its own mode parameter, and the mode models are not cached, so
            // raising this change makes the next read build them for the newly chosen input.
            this.RaisePropertyChanged(nameof(this.FlowMeterAnalogInputModeModels));
        }
    }
}
