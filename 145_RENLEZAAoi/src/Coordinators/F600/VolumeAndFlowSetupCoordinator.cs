/*
 * Presents the flow meter, flow scaling, volume scaling and low-flow-stop parameter models for an
 * F600 volume-and-flow setup view, building most model lists lazily on first read and caching them
 * in fields. A cache is cleared and its property change raised when its inputs move: a new option
 * module device clears the flow meter IO list, a new flow unit symbol clears the low-flow-stop and
 * analog min/max lists, and a change of the flow meter source parameter clears the IO list and
 * refreshes the dependent flags. The flow-meter-fitted and low-flow-detection choices are stored
 * as device settings and, when changed, write a stop-delay value to the drive parameter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NLog;
using Ninject.Infrastructure;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Fields;
using RENLEZA.Aoi.Fields.F600.VolumeAndFlow;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Functions.InputOutput.F600;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.Services.OptionModuleService;

namespace RENLEZA.Aoi.Coordinators.F600
{
    public sealed class VolumeAndFlowSetupCoordinator:CoordinatorBase, IVolumeAndFlowSetupCoordinator
    {
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IVolumeAndFlowScalingSetting _volumeAndFlowScalingSetting;
        private readonly IInputOutputFunctions _inputOutputFunctions;
        /// <summary>
        /// May be null when the drive has no such parameter; every write to it goes through ?. for
        /// that reason.
        /// </summary>
        private readonly IParameter _lowFlowMeterStopDelayParameter;
        private readonly IParameter _flowMeterTypeParameter;
        /// <summary>
        /// Mirrors a device setting read in the constructor and written back on each change; 1
        /// turns on the flow meter configuration section.
        /// </summary>
        private long _isFlowMeterFitted;
        /// <summary>
        /// Holds either the pulse input model or the analog input model, depending on the source
        /// parameter at build time; it is set to null wherever it must be rebuilt.
        /// </summary>
        private IEnumerable<IIoParameterModel> _pulsedFlowMeterIoModels;
        private IEnumerable<IParameterModel> _flowScalingModels;
        private IEnumerable<IParameterModel> _volumeScalingModels;
        /// <summary>
        /// Mirrors the low flow stop device setting the same way; 1 turns on its configuration and
        /// sets a stop delay.
        /// </summary>
        private long _isLowFlowDetectionRequired;
        private IEnumerable<IParameterModel> _lowFlowStopModels;
        /// <summary>
        /// Key under which IsAFlowMeterFitted is stored as a device setting, written as the
        /// number's string form.
        /// </summary>
        private readonly string _flowMeterFittedSelectionSetting = "FF9F0CF8-59CE-48D2-BB9B-C8A30D68A0F6";
        private readonly string _lowFlowStopSelectionSetting = "6320753D-7BBC-4E9A-BC78-FCB14D3A0099";
        private IEnumerable<IParameterModel> _volumeScalingAnalogMinMaxModels;
        private IEnumerable<IParameterModel> _volumeScalingAnalogTimeBaseModels;


        public VolumeAndFlowSetupCoordinator(IIoParameterModelFactory ioParameterModelFactory,
                                        IParameterModelFactory parameterModelFactory,
                                        ISettingsProvider settingsProvider,
                                        ICachedParameterRepository cachedParameterRepository,
                                        IVolumeAndFlowScalingSetting volumeAndFlowScalingSetting,
                                        IOptionModuleService optionModuleService,
                                        IInputOutputFunctions inputOutputFunctions)
        {
            _ioParameterModelFactory = ioParameterModelFactory;
            _parameterModelFactory = parameterModelFactory;
            _settingsProvider = settingsProvider;
            _volumeAndFlowScalingSetting = volumeAndFlowScalingSetting;
            _inputOutputFunctions = inputOutputFunctions;
            // Both choices read as 0 when nothing has been stored for the device yet.
            _isFlowMeterFitted = _settingsProvider.ReadDeviceSetting(_flowMeterFittedSelectionSetting, 0L);
            _isLowFlowDetectionRequired = _settingsProvider.ReadDeviceSetting(_lowFlowStopSelectionSetting, 0L);
            
            // A change of the option module's selected device drops the IO list so the next read
            // of FlowMeterIoModels builds it again.
            optionModuleService.OptionModuleSelectedDeviceChanged +=
            (sender, args) =>
            {
                _pulsedFlowMeterIoModels = null;
                RaisePropertyChanged(nameof(FlowMeterIoModels));
            };

            _flowMeterTypeParameter = cachedParameterRepository.Parameter(FlowMeterSourceField.CmdqFlowMeterSourceSelect);

            // Without a source select parameter the type selection stays off, FlowMeterTypeModels
            // stays null and the flow meter IO list always uses the pulse input.
            if (_flowMeterTypeParameter != null)
            {
                _flowMeterTypeParameter.PropertyChanged += FlowMeterTypeParameterOnPropertyChanged;
                FlowMeterTypeModels = _parameterModelFactory.Build<FlowMeterSourceField>(FlowMeterSourceField.CmdqFlowMeterSourceSelect).ToList();
                FlowMeterTypeSelectionApplicable = true;
            }

            _lowFlowMeterStopDelayParameter = cachedParameterRepository.Parameter(LowFlowStopField.CmdqLowFlowMeterStopDelay);
            _volumeAndFlowScalingSetting.PropertyChanged += VolumeAndFlowScalingSettingOnPropertyChanged;
        }

        private void VolumeAndFlowScalingSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The unit symbol is copied into the low-flow-stop threshold and the analog min/max
            // models when they are built, so a new symbol clears both caches and the next read
            // rebuilds them with it.
            if (Equals(e.PropertyName, "FlowScalingUnitSelectedSymbol"))
            {
                _lowFlowStopModels = null;
                RaisePropertyChanged( () => LowFlowStopModels );
                _volumeScalingAnalogMinMaxModels = null;
                RaisePropertyChanged( () => VolumeScalingAnalogMinMaxModels );
            }
        }

        public bool FlowMeterTypeSelectionApplicable { get; }
        public IEnumerable<IParameterModel> FlowMeterTypeModels { get; }

        public long IsAFlowMeterFitted
        {
            get { return _isFlowMeterFitted; }
            set
            {
                // The callback passed to SetProperty persists the choice and updates the IO
                // selection, low flow state and stop delay.
                SetProperty(ref  _isFlowMeterFitted, value, () => IsAFlowMeterFitted, IsAFlowMeterFittedOnChanged);
            }
        }

        public bool FlowMeterConfigurationApplicable => IsAFlowMeterFitted == 1;

        public IEnumerable<IIoParameterModel> FlowMeterIoModels
        {
            get
            {
                // For source 1 the list holds the analog input model and its selection changes are
                // watched so FlowMeterAnalogInputModeModels can refresh; otherwise it holds the
                // pulse digital input and nothing is watched. Both branches share one cache, which
                // is why it is cleared on every source change.
                if (FlowMeterTypeSelectionApplicable && _flowMeterTypeParameter?.Value == (PValue) 1)
                {
                    if (_pulsedFlowMeterIoModels != null)
                    {
                        return _pulsedFlowMeterIoModels;
                    }

                    _pulsedFlowMeterIoModels = new List<IIoParameterModel>
                                               {
                                                   _ioParameterModelFactory.Build<FlowMeterInputIoField>
                                                   (FlowMeterInputIoField.CmdqFlowMeterAnalogInput,
                                                                                       IoDirection.AllInput, IoType.Analog)
                                               };

                    foreach (var ioParameterModel in _pulsedFlowMeterIoModels)
                    {
                        ioParameterModel.SelectedItemChanged += FlowMeterAnalogInputIoModelOnSelectedItemChanged;
                    }

                    return _pulsedFlowMeterIoModels;
                }
                return _pulsedFlowMeterIoModels ??
                       (_pulsedFlowMeterIoModels = new List<IIoParameterModel>
                                           {
                                                _ioParameterModelFactory.Build<FlowMeterInputIoField>
                                                (FlowMeterInputIoField.CmdqFlowMeterPulseInput,
                                                                                    IoDirection.AllInput, IoType.Digital)
                                           });
            }
        }

        /// <summary>
        /// Example: source 1 makes this true and VolumeScalingUnitSetupApplicable false; source 0
        /// gives the reverse; a null value makes both true. Without a source parameter this is
        /// false and the unit setup is true.
        /// </summary>
        public bool FlowMeterAnalogConfigurationApplicable => FlowMeterTypeSelectionApplicable && (_flowMeterTypeParameter?.Value == (PValue) 1  || _flowMeterTypeParameter?.Value == null);
        
        public IEnumerable<IParameterModel> VolumeScalingAnalogMinMaxModels
        {
            get
            {
                if (_volumeScalingAnalogMinMaxModels != null)
                {
                    return _volumeScalingAnalogMinMaxModels;
                }

                var volumeScalingAnalogMinMaxModels = _parameterModelFactory.Build<VolumeScalingAnalogMinMaxField>().ToList();

                foreach (var parameterModel in volumeScalingAnalogMinMaxModels)
                {
                    // The unit is copied when the models are built; they are rebuilt when the
                    // flow unit symbol changes.
                    parameterModel.UnitSymbol = _volumeAndFlowScalingSetting.FlowScalingUnitSelectedSymbol;
                }

                return _volumeScalingAnalogMinMaxModels = volumeScalingAnalogMinMaxModels;
            }
        }

        /// <summary>
        /// Built once on first read and kept; no unit symbol is applied and nothing clears it.
        /// </summary>
        public IEnumerable<IParameterModel> VolumeScalingAnalogTimeBaseModels => _volumeScalingAnalogTimeBaseModels ?? (_volumeScalingAnalogTimeBaseModels = _parameterModelFactory.Build<VolumeScalingAnalogTimeBaseField>());

        public IEnumerable<IParameterModel> FlowMeterAnalogInputModeModels 
        {
            get
            {
                // The mode model is built on every read from the mode parameter named by the IO
                // point selected in the first flow meter IO model; its caption list is filtered,
                // its display mode set for that point and a fixed caption applied. With no
                // selected point, no input data, or a source other than 1, the result is empty.
                if (FlowMeterTypeSelectionApplicable && _flowMeterTypeParameter?.Value == (PValue) 1)
                {
                    var parameter = FlowMeterIoModels.FirstOrDefault()?.SelectedItem;
                    if (parameter?.InputParameterData != null)
                    {
                        var flowmeterInputModel = _parameterModelFactory.Build(new[] {parameter.InputParameterData.ModeParameterName}, parameter.FindParameterByNameFunc).ToList().FirstOrDefault();
                        if (flowmeterInputModel != null)
                        {
                            _inputOutputFunctions.FilterMnemonicCaptionList(parameter, flowmeterInputModel);
                            _inputOutputFunctions.SetIoDisplayMode(parameter, flowmeterInputModel);
                            flowmeterInputModel.Caption = Resources.VolumeAndFlow_AnalogIoMode_Caption;
                        }

                        return new[] { flowmeterInputModel };
                    }
                }

                return Enumerable.Empty<IParameterModel>();
            }
        }

        public bool VolumeScalingUnitSetupApplicable => !FlowMeterTypeSelectionApplicable || (_flowMeterTypeParameter?.Value == (PValue) 0 || _flowMeterTypeParameter?.Value == null);
         
        public IEnumerable<IParameterModel> FlowScalingModels
        {
            get
            {
                // Built once and kept; a switch to source 1 resets these models to defaults but
                // reuses the same instances.
                return _flowScalingModels ?? (_flowScalingModels = _parameterModelFactory.Build<FlowScalingField>().ToList());
            }
        }

        public IEnumerable<IParameterModel> VolumeScalingModels
        {
            get
            {
                return _volumeScalingModels ?? (_volumeScalingModels = _parameterModelFactory.Build<VolumeScalingField>().ToList());
            }
        }

        public long IsLowFlowDetectionRequired
        {
            get { return _isLowFlowDetectionRequired; }
            set
            {
                SetProperty(ref _isLowFlowDetectionRequired, value, () => IsLowFlowDetectionRequired,
                    IsLowFlowDetectionRequiredOnChanged);
            }
        }

        public bool LowFlowDetectionConfigurationApplicable => IsLowFlowDetectionRequired == 1;

        public IEnumerable<IParameterModel> LowFlowStopModels
        {
            get
            {
                if (_lowFlowStopModels != null)
                {
                    return _lowFlowStopModels;
                }

                var lowFlowStopModels = _parameterModelFactory.Build<LowFlowStopField>().ToList();
                
                // Only the threshold model takes the flow unit symbol; the other low-flow-stop
                // models are left as built.
                var parameterModel = lowFlowStopModels.GetParameter(LowFlowStopField.CmdqLowFlowMeterStopThreshold);
                if (parameterModel != null)
                {
                    parameterModel.UnitSymbol = _volumeAndFlowScalingSetting.FlowScalingUnitSelectedSymbol;
                }

                return _lowFlowStopModels = lowFlowStopModels;
            }
        }

        private void IsLowFlowDetectionRequiredOnChanged()
        {
            // Stored under the low-flow-stop key as the number's string form, e.g. "1"; the
            // constructor reads this key back.
            _settingsProvider.WriteDeviceSetting(_lowFlowStopSelectionSetting, IsLowFlowDetectionRequired.ToString());

            // Turning detection off writes 0.0 to the stop delay and turning it on writes 5.0; any
            // other value leaves the drive parameter as it is.
            if (IsLowFlowDetectionRequired == 0)
            {
                _lowFlowMeterStopDelayParameter?.SetValue((PValue)0.0m);
            }
            else if (IsLowFlowDetectionRequired == 1)
            {
                _lowFlowMeterStopDelayParameter?.SetValue((PValue)5.0m);
            }

            RaisePropertyChanged( () => LowFlowDetectionConfigurationApplicable );
        }

        private void IsAFlowMeterFittedOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_flowMeterFittedSelectionSetting, IsAFlowMeterFitted.ToString());

            // Removing the flow meter clears any IO selection, assigns IsLowFlowDetectionRequired
            // through its property so it takes the same SetProperty path as a user change, and
            // zeroes the stop delay directly.
            if (IsAFlowMeterFitted == 0)
            {
                foreach (var ioParameter in FlowMeterIoModels)
                {
                    ioParameter.ResetSelectedItem();
                }

                IsLowFlowDetectionRequired = 0;
                _lowFlowMeterStopDelayParameter?.SetValue((PValue)0.0m);
            }

            // Raised whatever the new value, so the view re-reads the IO list and shows or hides
            // the flow meter section.
            RaisePropertyChanged( () => FlowMeterIoModels );
            RaisePropertyChanged( () => FlowMeterConfigurationApplicable );
        }

        private void FlowMeterTypeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals("Value", e.PropertyName))
            {
                // Switching to source 1 resets flow and volume scaling to defaults; any other
                // value clears the IO selection instead. That reset reads FlowMeterIoModels before
                // the cache is cleared below, so it acts on the cached list, or builds one if none
                // exists.
                if (_flowMeterTypeParameter.Value ==  (PValue)1)
                {
                    foreach (var parameterModel in FlowScalingModels.Union(VolumeScalingModels))
                    {
                        parameterModel.ToDefault();
                    }
                }
                else
                {
                    foreach (var ioParameter in FlowMeterIoModels)
                    {
                        ioParameter.ResetSelectedItem();
                    }
                }

                // Handlers are detached before the list is dropped so discarded models no longer
                // trigger refreshes here; the getter builds the list for the new source on its
                // next read.
                if (_pulsedFlowMeterIoModels != null)
                {
                    foreach (var ioParameterModel in _pulsedFlowMeterIoModels)
                    {
                        ioParameterModel.SelectedItemChanged -= FlowMeterAnalogInputIoModelOnSelectedItemChanged;
                    }
                }
                _pulsedFlowMeterIoModels = null;
                // All four properties depend on the source value, so each is raised again for the
                // view.
                RaisePropertyChanged(() => VolumeScalingUnitSetupApplicable);
                RaisePropertyChanged( () => FlowMeterIoModels );
                RaisePropertyChanged( () => FlowMeterAnalogInputModeModels );
                RaisePropertyChanged( () => FlowMeterAnalogConfigurationApplicable );
            }
        }

        /// <summary>
        /// The mode model is derived from the selected analog IO point, so a new selection in the
        /// analog input model re-raises it.
        /// </summary>
        private void FlowMeterAnalogInputIoModelOnSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs e)
        {
            RaisePropertyChanged( () => FlowMeterAnalogInputModeModels );
        }
    }
}
