/*
 * Builds and caches the parameter models that a PID setup view binds to: feedback, setpoints,
 * proportional/integral and differential gains, the fixed-speed choice and the feedback-loss
 * group. Three long flags are read from device settings in the constructor and written back by the
 * callbacks their setters pass to SetProperty; those callbacks also reset related drive
 * parameters. Most model lists are built lazily on first read and kept in fields. Handlers on the
 * feedback-loss parameter, the PID1 enable parameter, the user unit setting, the option module
 * service and the first analog input IO model clear those fields and raise property changes, so a
 * bound view reads rebuilt lists.
 */
namespace RENLEZA.Aoi.Coordinators.Pid.F600
{
    using FenveZa.Connect.Extensions;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;

    using RENLEZA.Aoi.Configuration.F600;
    using RENLEZA.Aoi.DataModel;
    using RENLEZA.Aoi.Enums;
    using RENLEZA.Aoi.ExtensionMethods;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Fields.PidSetup.F600;
    using RENLEZA.Aoi.Functions.InputOutput.F600;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Events;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Io;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Services.OptionModuleService;
    using RENLEZA.Aoi.Settings.UserUnit;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public sealed class PidSetupCoordinator : CoordinatorBase, IPidSetupCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IPumpConfiguration _pumpConfiguration;
        private readonly IUserUnitSetting _userUnitSetting;
        private readonly IParameterHelper _parameterHelper;
        private readonly IInputOutputFunctions _inputOutputFunctions;
        /// <summary>
        /// Can be null when the repository has no such parameter, so every read goes through a
        /// null-conditional check.
        /// </summary>
        private readonly IParameter _pid1EnableParameter;
        /// <summary>
        /// Its Value decides the shape of PidFeedbackModels: 2 adds the feedback-loss fields to the
        /// feedback fields.
        /// </summary>
        private readonly IParameter _pidFeedbackLossParam;

        // configuration setting control fields
        private readonly string _differentialGainsSelectionSetting = "89B546A5-EDD8-4B64-A004-6258A69F9DD0";
        /// <summary>
        /// Each key is passed to ReadDeviceSetting and WriteDeviceSetting and pairs with one of the
        /// three long flags below.
        /// </summary>
        private readonly string _setpointSelectionSetting = "FFCB68E5-86E0-473F-BCA3-B012B192D166";
        private readonly string _pidErrorResponseInsertedSelectionSetting = "1A8296C9-8088-4F4F-ABDE-62D1F7A01CA0";
        /// <summary>
        /// The code only tests these flags against 0L and 1L. For example, a stored 2 for the
        /// setpoint flag builds the full setpoint list (it is not 0), but SetpointIoSetupApplicable
        /// stays false (it is not 1).
        /// </summary>
        private long _isMoreThanOneSetpointRequired;
        private long _differentialGainRequired;
        private long _pidErrorResponseInverted;

        // cached models
        private IEnumerable<IParameterModel> _pidFeedbackModels;
        /// <summary>
        /// A null field means the list is built on the next read; handlers set fields back to null
        /// to force a rebuild.
        /// </summary>
        private IEnumerable<IParameterModel> _setpointModels;
        /// <summary>
        /// Cleared by the option module event and by the setpoint flag callback, since both can
        /// change which digital inputs apply.
        /// </summary>
        private IEnumerable<IIoParameterModel> _setpointIoModels;
        private IEnumerable<IParameterModel> _diffGainModels;
        private IEnumerable<IParameterModel> _fixedFrequencyOrSpeedModels;
        private IEnumerable<IParameterModel> _pidDisabledModels;

        public PidSetupCoordinator(
            IParameterModelFactory parameterModelFactory,
            IIoParameterModelFactory ioParameterModelFactory,
            ICachedParameterRepository cachedParameterRepository,
            ISettingsProvider settingsProvider,
            IPumpConfiguration pumpConfiguration,
            IUserUnitSetting userUnitSetting,
            IParameterHelper parameterHelper,
            IOptionModuleService optionModuleService,
            IInputOutputFunctions inputOutputFunctions)
        {
            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _cachedParameterRepository = cachedParameterRepository;
            _settingsProvider = settingsProvider;
            _pumpConfiguration = pumpConfiguration;
            _userUnitSetting = userUnitSetting;
            _parameterHelper = parameterHelper;
            _inputOutputFunctions = inputOutputFunctions;
            // Option module selection can change which digital inputs exist, so the setpoint IO
            // models are dropped, and the change is raised so a bound view reads the new list.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) =>
            {
                _setpointIoModels = null;
                RaisePropertyChanged(nameof(SetpointIoModels));
            };
            // Settings are read with 0L as the fallback and stored straight into the fields, not
            // through the setters, so no write-back, parameter reset or notification happens
            // during construction.
            _isMoreThanOneSetpointRequired = _settingsProvider.ReadDeviceSetting(_setpointSelectionSetting, 0L);
            _differentialGainRequired = _settingsProvider.ReadDeviceSetting(_differentialGainsSelectionSetting, 0L);
            _pidErrorResponseInverted = _settingsProvider.ReadDeviceSetting(_pidErrorResponseInsertedSelectionSetting, 0L);
            // The handler is attached only when the parameter exists; otherwise PidFeedbackModels
            // always builds the feedback-only list.
            _pidFeedbackLossParam = cachedParameterRepository.Parameter(PidFeedbackField.CmdqPidFeedbackLossAction);
            if (_pidFeedbackLossParam != null)
            {
                _pidFeedbackLossParam.PropertyChanged += PidFeedbackLossParamOnPropertyChanged;
            }

            _pid1EnableParameter = cachedParameterRepository.Parameter(PidEnableField.Pid1Enable);
            if (_pid1EnableParameter != null)
            {
                _pid1EnableParameter.PropertyChanged += Pid1EnableOnPropertyChanged;
            }

            // Only a change of UserUnitSelected is acted on, in UserUnitSettingOnPropertyChanged.
            _userUnitSetting.PropertyChanged += UserUnitSettingOnPropertyChanged;

            // PID Feedback Analog Input IO model.
            PidFeedbackAnalogInputIoModels = _ioParameterModelFactory.Build<PidFeedbackAnalogInputIo>(
                    IoDirection.Input, IoType.Analog).ToList();
            // Only the first analog input IO model is watched, matching
            // PidFeedbackAnalogInputModeModels, which also reads only the first.
            var firstOrDefault = PidFeedbackAnalogInputIoModels.FirstOrDefault();
            if (firstOrDefault != null)
            {
                firstOrDefault.SelectedItemChanged += PidFeedbackInputIoModelOnSelectedItemChanged;
            }
        }

        /// <summary>
        /// Set once in the constructor and materialised with ToList, so FirstOrDefault returns the
        /// same instance the handler was attached to.
        /// </summary>
        public IEnumerable<IIoParameterModel> PidFeedbackAnalogInputIoModels { get; }

        /// <summary>
        /// Not cached: each read builds a new mode model from the currently selected IO item, and
        /// it returns an empty sequence when nothing is selected or the selection has no
        /// InputParameterData.
        /// </summary>
        public IEnumerable<IParameterModel> PidFeedbackAnalogInputModeModels
        {
            get
            {
                var ioParameter = PidFeedbackAnalogInputIoModels.FirstOrDefault()?.SelectedItem;
                if (ioParameter?.InputParameterData != null)
                {
                    // The mode parameter is looked up through the selected item's own
                    // FindParameterByNameFunc rather than the shared repository.
                    var model =
                        _parameterModelFactory.Build(
                                new List<string> { ioParameter.InputParameterData.ModeParameterName },
                                ioParameter.FindParameterByNameFunc)
                            .ToList()
                            .FirstOrDefault();
                    if (model != null)
                    {
                        // The visibility of the mnemonics is limited by the command type.                        
                        _inputOutputFunctions.FilterMnemonicCaptionList(ioParameter, model);
                        _inputOutputFunctions.SetIoDisplayMode(ioParameter, model);
                        model.Caption = Resources.PidSetupCoordinator_PIDFeedbackAnalogInputMode_Caption;
                    }

                    return new[] { model };
                }

                return Enumerable.Empty<IParameterModel>();
            }
        }

        public IEnumerable<IParameterModel> PidFeedbackModels
        {
            get
            {
                // Returns the cached list until the loss handler or the user unit handler clears
                // it.
                if (_pidFeedbackModels != null) return _pidFeedbackModels;

                List<IParameterModel> models;
                // With no loss parameter the null-conditional result is null, which is not equal
                // to 2, so the feedback-only branch runs.
                if (_pidFeedbackLossParam?.Value == 2)
                {
                    models = _parameterModelFactory.Build<PidFeedbackField, PidFeedbackLossField>().ToList();
                }
                else
                {
                    models = _parameterModelFactory.Build<PidFeedbackField>().ToList();
                }

                // Set user setting based unit.
                foreach (var model in models)
                {
                    // Only the min and max scaling models get the user unit; names are matched by
                    // the enum member's string against model.Name.
                    if (PidFeedbackField.CmdqPidFeedbackMinScalingUu.ToString().Equals(model.Name)
                        || PidFeedbackField.CmdqPidFeedbackMaxScalingUu.ToString().Equals(model.Name))
                    {
                        model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                    }
                }

                // The assignment both caches the list and returns it.
                return _pidFeedbackModels = models;
            }
        }

        public long IsMoreThanOneSetpointRequired
        {
            get
            {
                return _isMoreThanOneSetpointRequired;
            }
            set
            {
                // IsMoreThanOneSetpointRequiredOnChanged is passed as the change callback; it
                // persists the value and rebuilds the setpoint lists.
                SetProperty(ref _isMoreThanOneSetpointRequired, value, nameof(IsMoreThanOneSetpointRequired), IsMoreThanOneSetpointRequiredOnChanged);
            }
        }

        public IEnumerable<IParameterModel> SetpointModels
        {
            get
            {
                if (_setpointModels != null) return _setpointModels;

                // With 0 only setpoint 0 is built; any other value builds every PidSetpointField
                // model.
                var models = IsMoreThanOneSetpointRequired == 0L
                    ? _parameterModelFactory.Build<PidSetpointField>(PidSetpointField.CmdqPidSetpoint0Uu).ToList()
                    : _parameterModelFactory.Build<PidSetpointField>().ToList();

                // Set user setting based unit.
                foreach (var model in models)
                {
                    // Unlike the feedback list, every setpoint model takes the user unit symbol.
                    model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                }

                return _setpointModels = models;
            }
        }

        public bool SetpointIoSetupApplicable
        {
            get
            {
                return IsMoreThanOneSetpointRequired == 1L;
            }
        }

        public IEnumerable<IIoParameterModel> SetpointIoModels
        {
            get
            {
                // Built lazily over all digital inputs; the option module event and the setpoint
                // flag callback clear it.
                return _setpointIoModels ?? (_setpointIoModels = _ioParameterModelFactory.Build<PidIoReferenceField>(IoDirection.AllInput, IoType.Digital).ToList());
            }
        }

        public long IsDifferentialGainRequired
        {
            get
            {
                return _differentialGainRequired;
            }
            set
            {
                SetProperty(ref _differentialGainRequired, value, nameof(IsDifferentialGainRequired), DifferentialGainRequiredOnChanged);
            }
        }

        public IEnumerable<IParameterModel> PropIntGainModels
        {
            // Not cached, so each read returns freshly built models.
            get { return _parameterModelFactory.Build<PidPropIntGainsField>().ToList(); }
        }

        public bool DiffGainSetupApplicable
        {
            get
            {
                return IsDifferentialGainRequired == 1L;
            }
        }

        public IEnumerable<IParameterModel> DiffGainModels
        {
            get
            {
                // Also read by DifferentialGainRequiredOnChanged to find Pid1DifferentialGain,
                // which builds the list if it was not yet shown.
                return _diffGainModels ?? (_diffGainModels = _parameterModelFactory.Build<PidDiffGainsField>().ToList());
            }
        }

        public long PidErrorResponseInverted
        {
            get
            {
                return _pidErrorResponseInverted;
            }
            set
            {
                SetProperty(ref _pidErrorResponseInverted, value, nameof(PidErrorResponseInverted), PidErrorResponseInvertedOnChanged);
            }
        }

        public IEnumerable<IParameterModel> FixedFrequencyOrSpeedModels
        {
            get
            {
                if (_fixedFrequencyOrSpeedModels != null) return _fixedFrequencyOrSpeedModels;

                // The first PidEnableField model is treated as the enable switch and relabelled as
                // a fixed-speed question.
                var models = _parameterModelFactory.Build<PidEnableField>().ToList();
                var enableModel = models.FirstOrDefault();
                if (enableModel != null)
                {
                    enableModel.Caption = Resources.PidSetup_FixedSpeedApplication_Caption;
                    enableModel.OverrideType(ParameterType.Enum);
                    // Captions are swapped against the raw value: 1 (PID enabled) shows No and 0
                    // shows Yes, matching IsFixedFrequencyOrSpeedApplication, which is true when
                    // the value is 0.
                    enableModel.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
                    {
                        new NullableKeyValuePair<long, string>(1, Resources.No),
                        new NullableKeyValuePair<long, string>(0, Resources.Yes)
                    });
                }

                return _fixedFrequencyOrSpeedModels = models;
            }
        }

        public bool FixedFrequencyOrSpeedConfigApplicable
        {
            get
            {
                // True for every pump control type except MultiLeader and Cascade.
                return _pumpConfiguration.CurrentPumpControlType != Enums.F600.PumpControlType.MultiLeader
                && _pumpConfiguration.CurrentPumpControlType != Enums.F600.PumpControlType.Cascade;
            }
        }

        public bool IsFixedFrequencyOrSpeedApplication
        {
            get
            {
                // A missing enable parameter gives null, which is not 0, so the result is false.
                return _pid1EnableParameter?.Value == 0;
            }
        }

        public IEnumerable<IParameterModel> PidDisabledModels
        {
            get
            {
                // The same feedback-loss fields that PidFeedbackModels adds when the loss action
                // is 2.
                return _pidDisabledModels ?? (_pidDisabledModels = _parameterModelFactory.Build<PidFeedbackLossField>().ToList());
            }
        }

        private void PidFeedbackLossParamOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes matter, because only Value decides which feedback fields are
            // built.
            if (nameof(IParameter.Value).Equals(e.PropertyName))
            {
                _pidFeedbackModels = null;
                RaisePropertyChanged(nameof(PidFeedbackModels));
            }
        }

        private void IsMoreThanOneSetpointRequiredOnChanged()
        {
            // The flag is persisted as the decimal string of the long.
            _settingsProvider.WriteDeviceSetting(_setpointSelectionSetting, IsMoreThanOneSetpointRequired.ToString());
            if (IsMoreThanOneSetpointRequired == 0L)
            {
                // Going back to one setpoint clears every digital input selection; this runs
                // before the caches are dropped so the models being reset are the current ones.
                foreach (var model in SetpointIoModels)
                {
                    model.ResetSelectedItem();
                }
            }

            // Both caches are dropped and three notifications raised, since the setpoint list, the
            // IO list and its applicability all depend on the flag.
            _setpointModels = null;
            _setpointIoModels = null;
            RaisePropertyChanged(nameof(SetpointModels));
            RaisePropertyChanged(nameof(SetpointIoModels));
            RaisePropertyChanged(nameof(SetpointIoSetupApplicable));
        }

        private void DifferentialGainRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_differentialGainsSelectionSetting, IsDifferentialGainRequired.ToString());
            if (IsDifferentialGainRequired == 0L)
            {
                // Turning differential gain off restores Pid1DifferentialGain to its default
                // through the parameter helper.
                var defaultParam = DiffGainModels.GetParameter(PidDiffGainsField.Pid1DifferentialGain);
                _parameterHelper.ToDefault(defaultParam);
            }

            // DiffGainModels stays cached; only the applicability flag is announced.
            RaisePropertyChanged(nameof(DiffGainSetupApplicable));
        }

        private void PidErrorResponseInvertedOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_pidErrorResponseInsertedSelectionSetting, PidErrorResponseInverted.ToString());
            // Both invert parameters are fetched on each change; a missing one is skipped.
            var pid1ReferenceInvert = _cachedParameterRepository.Parameter(PidSetupInvertField.Pid1RefInvert);
            var pid1FeedbackInvert = _cachedParameterRepository.Parameter(PidSetupInvertField.Pid1FbkInvert);
            // Both invert parameters take the flag's value: 0 sets both to 0 and 1 sets both to 1,
            // while any other value leaves them unchanged.
            if (PidErrorResponseInverted == 0L)
            {
                if (pid1ReferenceInvert != null)
                {
                    pid1ReferenceInvert.SetValue(0);
                }
                if (pid1FeedbackInvert != null)
                {
                    pid1FeedbackInvert.SetValue(0);
                }
            }
            else if (PidErrorResponseInverted == 1L)
            {
                if (pid1ReferenceInvert != null)
                {
                    pid1ReferenceInvert.SetValue(1);
                }
                if (pid1FeedbackInvert != null)
                {
                    pid1FeedbackInvert.SetValue(1);
                }
            }
        }

        private void Pid1EnableOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change of the enable parameter is forwarded, without filtering on Value
            // as the feedback-loss handler does.
            RaisePropertyChanged(nameof(IsFixedFrequencyOrSpeedApplication));
        }

        private void PidFeedbackInputIoModelOnSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs e)
        {
            // Because the mode models are not cached, this notification alone makes the view
            // rebuild them for the new selection.
            RaisePropertyChanged(nameof(PidFeedbackAnalogInputModeModels));
        }

        private void UserUnitSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two lists that carry user unit symbols are cleared; gain and fixed-speed
            // models are not affected.
            if (nameof(IUserUnitSetting.UserUnitSelected).Equals(e.PropertyName))
            {
                _pidFeedbackModels = null;
                _setpointModels = null;
                RaisePropertyChanged(nameof(PidFeedbackModels));
                RaisePropertyChanged(nameof(SetpointModels));
            }
        }
    }
}
