/*
 * Builds the lists of parameter models for the pump start/stop setup views: wake and sleep, assist
 * sleep threshold, pipe filling, level switches and over-cycle. Each list property builds its list
 * on first read and caches it in a field. Handlers for the mode parameters, the user-unit setting
 * and the option-module device change set the matching cache to null and raise PropertyChanged, so
 * the next read rebuilds the list for the current state. Two yes/no answers are kept as long
 * values in device settings. They are read once in the constructor, written back when they change,
 * and on change they also push values into parameters or clear input selections.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.F600.StartStop;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Settings.UserUnit;

namespace RENLEZA.Aoi.Coordinators.F600
{
    public sealed class StartStopSetupCoordinator : CoordinatorBase, IStartStopSetupCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;

        private readonly IIoParameterModelFactory _ioParameterModelFactory;

        private readonly ISettingsProvider _settingsProvider;

        private readonly IUserUnitSetting _userUnitSetting;

        /// <summary>
        /// Cache for the wake and sleep list. It is null until first read and again after a
        /// user-unit change. The other list fields follow the same pattern.
        /// </summary>
        private IEnumerable<IParameterModel> _wakeAndSleepModels;

        private readonly IParameter _levelSwitchModeParameter;

        private readonly IParameter _pipeFillModeParameter;

        private readonly IParameter _overCycleModeParameter;

        private readonly IParameter _sleepDetectSpeedThresholdParameter;

        private IEnumerable<IParameterModel> _assistSleepThresholdModels;

        private IEnumerable<IParameterModel> _pipeFillingModels;

        private IEnumerable<IIoParameterModel> _pipeFillingIoModels;

        private IEnumerable<IParameterModel> _levelSwitchesModels;

        private IEnumerable<IIoParameterModel> _levelSwitchesIoModels;

        private IEnumerable<IParameterModel> _overCycleModels;

        /// <summary>
        /// These two answers use 1 for yes and 0 for no. The applicable properties compare with 1,
        /// so any other stored value counts as not required.
        /// </summary>
        private long _isAssistSleepThresholdRequired;

        private long _areLevelSwitchesRequired;

        /// <summary>
        /// Keys for the device settings that hold the two answers. Each key is used in the
        /// constructor to read and in the matching OnChanged callback to write.
        /// </summary>
        private readonly string _levelSwitchesRequiredSelectionSetting = "056495D7-7477-4C82-9D97-788740C1988E";

        private readonly string _assistSleepThresholdRequiredSelectionSetting = "c1f3624c-39ea-4609-8edf-775e055488c0";

        public StartStopSetupCoordinator(IParameterModelFactory parameterModelFactory, IIoParameterModelFactory ioParameterModelFactory, ISettingsProvider settingsProvider, ICachedParameterRepository cachedParameterRepository, IUserUnitSetting userUnitSetting, IOptionModuleService optionModuleService, IPumpConfiguration configuration)
        {
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _settingsProvider = settingsProvider;
            _userUnitSetting = userUnitSetting;

            // Only the IO lists are cleared, since their input choices depend on the selected
            // device. The other lists stay cached. PropertyChanged is raised so views read the
            // new IO lists.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                _pipeFillingIoModels = null;
                _levelSwitchesIoModels = null;
                RaisePropertyChanged(nameof(PipeFillingIoModels));
                RaisePropertyChanged(nameof(LevelSwitchesIoModels));
            }; 

            // When nothing is stored yet, the default of 0L means both questions start as not
            // required.
            _isAssistSleepThresholdRequired = _settingsProvider.ReadDeviceSetting(_assistSleepThresholdRequiredSelectionSetting, 0L);

            _areLevelSwitchesRequired = _settingsProvider.ReadDeviceSetting(_levelSwitchesRequiredSelectionSetting, 0L);

            // The repository can return null for a mode parameter. The handler is only attached
            // when the parameter exists. The list properties still read these parameters without a
            // null check.
            _pipeFillModeParameter = cachedParameterRepository.Parameter(PipeFillingModeField.CmdqPipeFillMode);
            if (_pipeFillModeParameter != null)
            {
                _pipeFillModeParameter.PropertyChanged += PipeFillModeParameterOnPropertyChanged;
            }

            _levelSwitchModeParameter = cachedParameterRepository.Parameter(LevelSwitchesField.CmdqLevelSwitchMode);
            if (_levelSwitchModeParameter != null)
            {
                _levelSwitchModeParameter.PropertyChanged += LevelSwitchModeParameterOnPropertyChanged;
            }

            _overCycleModeParameter = cachedParameterRepository.Parameter(OverCycleField.CmdqOvercycleMode);
            if (_overCycleModeParameter != null)
            {
                _overCycleModeParameter.PropertyChanged += OverCycleModeParameterOnPropertyChanged;
            }

            _sleepDetectSpeedThresholdParameter = cachedParameterRepository.Parameter(SleepDetectSpeedThresholdField.CmdqSleepDetectSpeedThreshold);
            var assistSleepParameter = cachedParameterRepository.Parameter(AssistSleepThresholdField.CmdqAssistSleepDetectSpeedThreshold);

            // Set once at construction. The assist question is offered only for Cascade or
            // MultiLeader control, and only when the assist sleep parameter exists on the device.
            AssistSleepThresholdQuestionApplicable = (configuration.CurrentPumpControlType is PumpControlType.Cascade or PumpControlType.MultiLeader) && assistSleepParameter is not null;

            // Unit changes rebuild the two lists that carry a unit symbol on one of their models.
            _userUnitSetting.PropertyChanged += UserUnitSettingOnPropertyChanged;
        }
    

        public IEnumerable<IParameterModel> WakeAndSleepModels
        {
            get
            {
                // Copies the cache field to a local, then returns it if it is already built.
                // Otherwise it builds, stamps the symbol, and stores the result.
                var wakeAndSleepModels = _wakeAndSleepModels;

                if (wakeAndSleepModels != null)
                {
                    return wakeAndSleepModels;
                }

                var models = _parameterModelFactory.Build<WakeAndSleepField>().ToList();

                foreach (var model in models)
                {
                    // Only the wake feedback threshold model gets the user's selected unit symbol.
                    // The other models keep the symbol the factory set.
                    if (Equals(model.Name, WakeAndSleepField.CmdqWakeDetectFeedbackThresholdUu.ToString()))
                    {
                        model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                    }
                }

                return _wakeAndSleepModels = models;
            }
        }

        public IEnumerable<IParameterModel> AssistSleepThresholdModels
        {
            get
            {
                // This cache is never reset in this class, so it lives as long as the coordinator.
                return _assistSleepThresholdModels ?? (_assistSleepThresholdModels = _parameterModelFactory.Build<AssistSleepThresholdField>().ToList());
            }
            
        }

        public bool AssistSleepThresholdSetupApplicable => IsAssistSleepThresholdRequired == 1;

        public bool AssistSleepThresholdQuestionApplicable{get;}

        public IEnumerable<IParameterModel> PipeFillingModels
        {
            get
            {
                var pipeFillingModels = _pipeFillingModels;

                if (pipeFillingModels != null)
                {
                    return pipeFillingModels;
                }

                // The mode model always comes first. The rest depends on the pipe fill mode value.
                // Mode 1 adds the fill-threshold field plus the PipeFillingField models. Mode 2
                // adds all PipeFillingField models. Any other value leaves only the mode model.
                // For example, with mode 2 the list is the mode model followed by every
                // PipeFillingField model.
                var models = _parameterModelFactory.Build<PipeFillingModeField>(PipeFillingModeField.CmdqPipeFillMode).ToList();

                var parameterValue =  _pipeFillModeParameter.Value.AsInt;
                switch (parameterValue)
                {
                    case 1: 
                        models.AddRange(_parameterModelFactory.Build<PipeFillingFillThresholdUuField, PipeFillingField>()); break;
                    case 2:
                        models.AddRange(_parameterModelFactory.Build<PipeFillingField>().ToList()); break;
                    default: break;
                }

                foreach (var model in models)
                {
                    if (Equals(model.Name, PipeFillingFillThresholdUuField.CmdqPipeFillThresholdUu.ToString()))
                    {
                        model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                    }
                }

                return _pipeFillingModels = models;
            }
        }
        
        /// <summary>
        /// Pipe filling inputs apply only when the pipe fill mode equals 2. That is the same value
        /// that adds the plain PipeFillingField models above.
        /// </summary>
        public bool PipeFillingIoSetupApplicable => _pipeFillModeParameter.Value == (PValue) 2M;

        public IEnumerable<IIoParameterModel> PipeFillingIoModels
        {
            get
            {
                // The choices are limited to digital inputs in any input direction. This cache is
                // also cleared when the option-module device changes.
                return _pipeFillingIoModels ?? (_pipeFillingIoModels = _ioParameterModelFactory.Build<PipeFillingIoField>(IoDirection.AllInput, IoType.Digital).ToList());
            }
        }

        public long IsAssistSleepThresholdRequired
        {
            get => _isAssistSleepThresholdRequired;
            set
            {
                // SetProperty receives IsAssistSleepThresholdRequiredOnChanged as a callback. That
                // callback saves the answer and sets the assist parameter.
                SetProperty( 
                    ref _isAssistSleepThresholdRequired, 
                    value, 
                    nameof(IsAssistSleepThresholdRequired), 
                    IsAssistSleepThresholdRequiredOnChanged);
            }
        }

        public long AreLevelSwitchesRequired
        {
            get => _areLevelSwitchesRequired;
            set
            {
                SetProperty(
                    ref _areLevelSwitchesRequired, 
                    value, 
                    nameof(AreLevelSwitchesRequired), 
                    AreLevelSwitchesRequiredOnChanged);
            }
        }

        /// <summary>
        /// Reads the backing field directly, so it matches the value that
        /// AreLevelSwitchesRequiredOnChanged has just written.
        /// </summary>
        public bool LevelSwitchesConfigurationApplicable => _areLevelSwitchesRequired == 1;

        public IEnumerable<IParameterModel> OverCycleModels
        {
            get
            {
                var overCycleModels = _overCycleModels;

                if (overCycleModels != null)
                {
                    return overCycleModels;
                }

                // The list grows with the over-cycle mode. Mode 0 gives the mode model only. Any
                // nonzero mode adds the starts-per-hour limit. Mode 3 also adds the setpoint
                // increment and its maximum. For example, mode 3 gives mode, limit, increment and
                // max, in that order.
                var models = _parameterModelFactory.Build<OverCycleField>(OverCycleField.CmdqOvercycleMode).ToList();

                if (_overCycleModeParameter.Value == (PValue)0M)
                {
                    return _overCycleModels = models;
                }

                var starsPerHourLimitModels = _parameterModelFactory.Build<OverCycleField>(OverCycleField.CmdqOvercycleStartsPerHourLimit).ToList();

                models.AddRange(starsPerHourLimitModels);
                
                if(_overCycleModeParameter.Value == (PValue)3M)
                {
                    var increaseSetpointModel = _parameterModelFactory.Build<OverCycleField>(OverCycleField.CmdqOvercycleSetpointIncrement).ToList();
                    models.AddRange(increaseSetpointModel);
                    
                    var increaseMaxModel = _parameterModelFactory.Build<OverCycleField>(OverCycleField.CmdqOvercycleSetpointIncrementMax).ToList();
                    models.AddRange(increaseMaxModel);
                }

                return _overCycleModels = models;
            }
        }

        public IEnumerable<IParameterModel> LevelSwitchesModels
        {
            get
            {
                var models = _levelSwitchesModels;

                if (models != null)
                {
                    return models;
                }

                return _levelSwitchesModels = _parameterModelFactory.Build<LevelSwitchesField>().ToList();
            }
        }

        public IEnumerable<IIoParameterModel> LevelSwitchesIoModels
        {
            get
            {
                var models = _levelSwitchesIoModels;

                if (models != null)
                {
                    return models;
                }

                // With a nonzero level switch mode, every LevelSwitchesIoField input is offered.
                // With mode 0, the result is a one-item list holding only the high input model.
                var ioModels = _levelSwitchModeParameter.Value != (PValue)0M
                    ? _ioParameterModelFactory.Build<LevelSwitchesIoField>(IoDirection.AllInput, IoType.Digital).ToList()
                    : new List<IIoParameterModel> { _ioParameterModelFactory.Build<LevelSwitchesIoField>(LevelSwitchesIoField.CmdqLevelSwitchHighInput, IoDirection.AllInput, IoType.Digital) };

                return _levelSwitchesIoModels = ioModels;
            }
        }

        private void IsAssistSleepThresholdRequiredOnChanged()
        {
            // The answer is stored as its string form, such as "1". The constructor reads it back
            // as a long.
            _settingsProvider.WriteDeviceSetting(_assistSleepThresholdRequiredSelectionSetting, _isAssistSleepThresholdRequired.ToString());
            
            // An answer of 0 sets the assist threshold to 0. An answer of 1 copies the current
            // sleep detect speed threshold into it. Any other value leaves the assist parameter
            // unchanged.
            var assistSleepParameter = AssistSleepThresholdModels.GetParameter(AssistSleepThresholdField.CmdqAssistSleepDetectSpeedThreshold);
            if (_isAssistSleepThresholdRequired == 0)
            {
                assistSleepParameter.SetValue((PValue)0M);
            }
            if (_isAssistSleepThresholdRequired == 1)
            {
                assistSleepParameter.SetValue(_sleepDetectSpeedThresholdParameter.Value);
            }
            RaisePropertyChanged(nameof(AssistSleepThresholdSetupApplicable));
        }

        private void AreLevelSwitchesRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_levelSwitchesRequiredSelectionSetting, _areLevelSwitchesRequired.ToString());
            
            // Answering no first resets the selection on each cached level switch input. It then
            // sets the mode to 0. The resets therefore apply to the list built for the earlier
            // mode.
            if (_areLevelSwitchesRequired == 0)
            {
                foreach (var model in LevelSwitchesIoModels)
                {
                    model.ResetSelectedItem();
                } 

                _levelSwitchModeParameter?.SetValue((PValue)0M);
            }

            // Both notifications are raised for every answer, so views also refresh when the
            // answer becomes yes.
            RaisePropertyChanged(nameof(LevelSwitchesIoModels));
            RaisePropertyChanged(nameof(LevelSwitchesConfigurationApplicable));
        }

        private void PipeFillModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Value matter here. Other property notifications from the parameter
            // are ignored.
            if (Equals(e.PropertyName, "Value"))
            {
                // When the mode is no longer 2, every pipe filling input selection is reset, so
                // inputs are not left assigned while the inputs are not applicable. If the IO list
                // was not built yet, reading PipeFillingIoModels builds it first.
                if (!PipeFillingIoSetupApplicable)
                {
                    foreach (var model in PipeFillingIoModels)
                    {
                        model.ResetSelectedItem();
                    }

                    RaisePropertyChanged(nameof(PipeFillingIoModels));
                }

                // Drops the list so the next read rebuilds it for the new mode, with the models
                // that mode adds.
                _pipeFillingModels = null;
                
                RaisePropertyChanged(nameof(PipeFillingModels));
                RaisePropertyChanged(nameof(PipeFillingIoSetupApplicable));
            }
        }

        private void LevelSwitchModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // The low input selection is reset before the cache is dropped. The list rebuilt
                // for mode 0 holds only the high input, so the low input model would no longer be
                // reachable to reset.
                if (_levelSwitchModeParameter.Value == (PValue)0M)
                {
                    LevelSwitchesIoModels.FirstOrDefault(p => p.TargetParameter.Name == LevelSwitchesIoField.CmdqLevelSwitchLowInput.ToString())?.ResetSelectedItem();
                }

                _levelSwitchesIoModels = null;

                RaisePropertyChanged(nameof(LevelSwitchesIoModels));
            }
        }

        private void OverCycleModeParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "Value"))
            {
                // Dropping the cache makes OverCycleModels rebuild for the new mode on its next
                // read. For example, after switching from 3 to 0, the list has only the mode
                // model.
                _overCycleModels = null;
                RaisePropertyChanged(nameof(OverCycleModels));
            }
        }

        private void UserUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IUserUnitSetting.UserUnitSelected)))
            {
                // Both of these lists stamp the selected unit symbol when they are built. Clearing
                // them lets the rebuilt lists show the new symbol.
                _wakeAndSleepModels = null;
                _pipeFillingModels = null;

                RaisePropertyChanged(nameof(WakeAndSleepModels));
                RaisePropertyChanged(nameof(PipeFillingModels));
            }
        }
    }
}
