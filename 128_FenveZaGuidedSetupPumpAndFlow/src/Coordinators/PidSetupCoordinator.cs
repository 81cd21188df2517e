/*
 * Drives the PID setup steps of a pump-and-flow guided setup by exposing lists of parameter models
 * for PID feedback, setpoints, gains, fixed-speed operation and PID-disabled behaviour to a bound
 * view. Three yes/no selections, held as 0/1 longs, are read from device settings when the
 * coordinator is built and written back whenever a setter changes them. Most model lists are built
 * lazily on first read and cached in fields, where null means "rebuild on next read". Selection
 * changes, parameter events, user-unit changes and option-module device changes clear those caches
 * and raise property-changed notifications so the view reads fresh lists.
 */
using System.Collections.Generic;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Enums;
using FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup;
using FenveZa.GuidedSetup.PumpAndFlow.Functions.InputOutput;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.GuidedSetup.Shared.Enums;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.Settings.UserUnit;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.Parameters;

namespace FenveZa.GuidedSetup.PumpAndFlow.Coordinators
{
    /// <summary>
    /// Exposes the PID setup models and reacts to device, parameter and unit events so the exposed
    /// lists stay in step with the drive.
    /// </summary>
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
        /// Fetched once from the cached repository in the constructor; either may be null, and
        /// every use guards with a null check or null-conditional access.
        /// </summary>
        private readonly IParameter _pid1EnableParameter;
        private readonly IParameter _pidFeedbackLossParam;
        
        #region selection settings

        /// <summary>
        /// Keys under which the three selections are persisted; each is used both to read the
        /// setting at construction and to write it back in the matching change handler.
        /// </summary>
        private readonly string _differentialGainsSelectionSetting = "89B546A5-EDD8-4B64-A004-6258A69F9DD0";
        private readonly string _setpointSelectionSetting = "FFCB68E5-86E0-473F-BCA3-B012B192D166";
        private readonly string _pidErrorResponseInsertedSelectionSetting = "1A8296C9-8088-4F4F-ABDE-62D1F7A01CA0";

        #endregion

        #region selection properties

        /// <summary>
        /// Backing values for the selections, compared only against 0 and 1 in this class.
        /// </summary>
        private long _isMoreThanOneSetpointRequired;
        private long _differentialGainRequired;
        private long _pidErrorResponseInverted;

        #endregion

        #region models

        /// <summary>
        /// Cached model lists; a null field is rebuilt by its getter on the next read, which is how
        /// the handlers below force a refresh.
        /// </summary>
        private IEnumerable<IParameterModel> _pidFeedbackModels;
        private IEnumerable<IParameterModel> _setpointModels;
        private IEnumerable<IIoParameterModel> _setpointIoModels;
        private IEnumerable<IParameterModel> _diffGainModels;
        private IEnumerable<IParameterModel> _fixedFrequencyOrSpeedModels;
        private IEnumerable<IParameterModel> _pidDisabledModels;

        #endregion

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
            #region DI

            _parameterModelFactory = parameterModelFactory;
            _ioParameterModelFactory = ioParameterModelFactory;
            _cachedParameterRepository = cachedParameterRepository;
            _settingsProvider = settingsProvider;
            _pumpConfiguration = pumpConfiguration;
            _userUnitSetting = userUnitSetting;
            _parameterHelper = parameterHelper;
            _inputOutputFunctions = inputOutputFunctions;

            #endregion

            #region io define

            // Only the cache is cleared when the option-module device changes, so the setpoint IO
            // list is rebuilt for the new device the next time it is read.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) => _setpointIoModels = null;

            #endregion

            #region GetSettings

            // Written straight to the fields rather than through the setters, so loading does not
            // write the settings back or run the change handlers; a missing setting yields 0,
            // meaning the selection is off.
            _isMoreThanOneSetpointRequired = _settingsProvider
                .ReadDeviceSetting(_setpointSelectionSetting, 0L);

            _differentialGainRequired = _settingsProvider
                .ReadDeviceSetting(_differentialGainsSelectionSetting, 0L);

            _pidErrorResponseInverted = _settingsProvider
                .ReadDeviceSetting(_pidErrorResponseInsertedSelectionSetting, 0L);

            #endregion

            #region parameter changes

            // Handlers are attached only when the repository returned the parameter, so a drive
            // without it simply never triggers these refreshes.
            _pidFeedbackLossParam = cachedParameterRepository.Parameter(PidFeedbackField.CmdqPidFeedbackLossAction);

            if (_pidFeedbackLossParam != null)
                _pidFeedbackLossParam.PropertyChanged += PidFeedbackLossParamOnPropertyChanged;

            _pid1EnableParameter = cachedParameterRepository.Parameter(PidEnableField.Pid1Enable);

            if (_pid1EnableParameter != null)
                _pid1EnableParameter.PropertyChanged += Pid1EnableOnPropertyChanged;

            _userUnitSetting.PropertyChanged += UserUnitSettingOnPropertyChanged;

            #endregion

            #region IO Models

            // Materialised once with ToList so the same IO model instances are returned on every
            // read; only the first model is watched, matching PidFeedbackAnalogInputModeModels,
            // which also reads only the first.
            PidFeedbackAnalogInputIoModels = _ioParameterModelFactory.Build<PidFeedbackAnalogInputIo>(IoDirection.Input, IoType.Analogue).ToList();

            var analogInputIo = PidFeedbackAnalogInputIoModels.FirstOrDefault();

            if (analogInputIo != null)
                analogInputIo.SelectedItemChanged += PidFeedbackInputIoModelOnSelectedItemChanged;

            #endregion
        }
        
        public IEnumerable<IIoParameterModel> PidFeedbackAnalogInputIoModels { get; }

        public IEnumerable<IParameterModel> PidFeedbackAnalogInputModeModels
        {
            get
            {
                // Not cached: the mode model is rebuilt on each read, because the selected input,
                // and with it the mode parameter, can change.
                var selectedIoItem = PidFeedbackAnalogInputIoModels?.FirstOrDefault()?.SelectedItem;

                if (selectedIoItem?.InputParameterData != null)
                {
                    // The mode parameter name comes from the selected input, and the model is
                    // built with that item's own lookup function rather than the shared
                    // repository.
                    var pidFeedbackAnalogInputModePnus = new[] { selectedIoItem.InputParameterData.ModeParameterName };

                    var parameters = _parameterModelFactory.Build(pidFeedbackAnalogInputModePnus,
                        selectedIoItem.FindParameterByNameFunc).ToList();

                    var singleIoModePnu = parameters.FirstOrDefault();

                    if (singleIoModePnu != null)
                    {
                        // Filters the mnemonic list and sets the display mode against the selected
                        // input before the caption is replaced with the PID-specific one.
                        _inputOutputFunctions.FilterMnemonicCaptionList(selectedIoItem, singleIoModePnu);

                        _inputOutputFunctions.SetIoDisplayMode(selectedIoItem, singleIoModePnu);

                        singleIoModePnu.Caption = Resources.PidSetupCoordinator_PIDFeedbackAnalogInputMode_Caption;
                    }

                    // If the factory built no model, this one-element array holds null; with no
                    // selected input data the result is empty instead.
                    return new[] { singleIoModePnu };
                }

                return Enumerable.Empty<IParameterModel>();
            }
        }

        public IEnumerable<IParameterModel> PidFeedbackModels
        {
            get
            {
                if (_pidFeedbackModels != null)
                    return _pidFeedbackModels;

                // When the feedback-loss action parameter reads 2, the loss fields are built
                // alongside the feedback fields; any other value, or a missing parameter, gives
                // the feedback fields alone.
                var pidFeedbackModels = _pidFeedbackLossParam?.Value == 2 ?
                    _parameterModelFactory.Build<PidFeedbackField, PidFeedbackLossField>().ToList() :
                    _parameterModelFactory.Build<PidFeedbackField>().ToList();
                
                foreach (var model in pidFeedbackModels)
                {
                    // Only the minimum and maximum scaling models take the user unit symbol; all
                    // other feedback models keep their own units.
                    if (model.Name != PidFeedbackField.CmdqPidFeedbackMinScalingUu.ToString() &&
                        model.Name != PidFeedbackField.CmdqPidFeedbackMaxScalingUu.ToString())
                        continue;

                    model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                }
                
                return _pidFeedbackModels = pidFeedbackModels;
            }
        }

        public long IsMoreThanOneSetpointRequired
        {
            get { return _isMoreThanOneSetpointRequired; }
            set
            {
                // The change handler is passed to SetProperty together with the property name, so
                // persisting and refreshing happen through the base class.
                SetProperty(ref _isMoreThanOneSetpointRequired, value, nameof(IsMoreThanOneSetpointRequired),
                    IsMoreThanOneSetpointRequiredOnChanged);
            }
        }

        public IEnumerable<IParameterModel> SetpointModels
        {
            get
            {
                if (_setpointModels != null)
                    return _setpointModels;

                // A value of 0 builds only setpoint 0; any other value builds every setpoint
                // field.
                var setpointModels =
                    (IsMoreThanOneSetpointRequired == 0
                        ? _parameterModelFactory.Build<PidSetpointField>(PidSetpointField.CmdqPidSetpoint0Uu).ToList()
                        : _parameterModelFactory.Build<PidSetpointField>().ToList());

                foreach (var model in setpointModels)
                {
                    // Every setpoint model shows the user unit, which is why a unit change clears
                    // this cache.
                    model.UnitSymbol = _userUnitSetting.UserUnitSelectedSymbol;
                }

                return _setpointModels = setpointModels;
            }
        }

        /// <summary>
        /// True only for exactly 1, while SetpointModels treats every nonzero value as "more than
        /// one".
        /// </summary>
        public bool SetpointIoSetupApplicable => IsMoreThanOneSetpointRequired == 1;

        public IEnumerable<IIoParameterModel> SetpointIoModels
        {
            get
            {
                return _setpointIoModels ?? (_setpointIoModels = _ioParameterModelFactory
                    .Build<PidIoReferenceField>(IoDirection.Both, IoType.All).ToList());
            }
        }

        public long IsDifferentialGainRequired
        {
            get { return _differentialGainRequired; }
            set
            {
                SetProperty(ref _differentialGainRequired, value, nameof(IsDifferentialGainRequired),
                    DifferentialGainRequiredOnChanged);
            }
        }

        public IEnumerable<IParameterModel> PropIntGainModels
        {
            // Not cached: a new list is built on every read.
            get { return _parameterModelFactory.Build<PidPropIntGainsField>().ToList(); }
        }

        public bool DiffGainSetupApplicable => IsDifferentialGainRequired == 1;

        public IEnumerable<IParameterModel> DiffGainModels
        {
            get
            {
                // Built once and kept; no handler in this class clears this cache.
                return _diffGainModels ??
                       (_diffGainModels = _parameterModelFactory.Build<PidDiffGainsField>().ToList());
            }
        }

        public long PidErrorResponseInverted
        {
            get { return _pidErrorResponseInverted; }
            set
            {
                SetProperty(ref _pidErrorResponseInverted, value, nameof(PidErrorResponseInverted),
                    PidErrorResponseInvertedOnChanged);
            }
        }

        public IEnumerable<IParameterModel> FixedFrequencyOrSpeedModels
        {
            get
            {
                if (_fixedFrequencyOrSpeedModels != null)
                    return _fixedFrequencyOrSpeedModels;

                // The first model is taken as the PID1 enable parameter, recaptioned as the
                // fixed-speed question and shown as an enum.
                var fixedFrequencyOrSpeedModels = _parameterModelFactory.Build<PidEnableField>().ToList();
                
                var pid1EnableModel = fixedFrequencyOrSpeedModels.FirstOrDefault();

                if (pid1EnableModel != null)
                {
                    pid1EnableModel.Caption = Resources.PidSetup_FixedSpeedApplication_Caption;

                    pid1EnableModel.OverrideType(ParameterType.Enum);

                    // The mapping is inverted: answering Yes writes 0 to the enable parameter and
                    // No writes 1, which matches IsFixedFrequencyOrSpeedApplication treating 0 as
                    // fixed speed.
                    pid1EnableModel.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
                    {
                        new NullableKeyValuePair<long, string>(1, Shared.Properties.Resources.No),
                        new NullableKeyValuePair<long, string>(0, Shared.Properties.Resources.Yes)
                    });
                }

                return _fixedFrequencyOrSpeedModels = fixedFrequencyOrSpeedModels;
            }
        }

        public bool FixedFrequencyOrSpeedConfigApplicable
        {
            get
            {
                // Hidden for multi-leader and cascade control types; shown for every other pump
                // control type.
                return _pumpConfiguration.CurrentPumpControlType != PumpControlType.MultiLeader &&
                       _pumpConfiguration.CurrentPumpControlType != PumpControlType.Cascade;
            }
        }

        public bool IsFixedFrequencyOrSpeedApplication => _pid1EnableParameter?.Value == 0;
        
        public IEnumerable<IParameterModel> PidDisabledModels
        {
            get { return _pidDisabledModels ?? (_pidDisabledModels = _parameterModelFactory.Build<PidFeedbackLossField>().ToList()); }
        }

        private void PidFeedbackLossParamOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof on the member access yields "Value", so only value changes rebuild the
            // feedback list, which may then gain or lose the loss fields.
            if (e.PropertyName == nameof(_pidFeedbackLossParam.Value))
            {
                _pidFeedbackModels = null;
                RaisePropertyChanged(nameof(PidFeedbackModels));
            }
        }

        private void IsMoreThanOneSetpointRequiredOnChanged()
        {
            // The new choice is persisted first; when switching back to one setpoint, every IO
            // reference selection is reset, and reading SetpointIoModels here builds the list if
            // it was not cached.
            _settingsProvider.WriteDeviceSetting(_setpointSelectionSetting, IsMoreThanOneSetpointRequired.ToString());

            if (IsMoreThanOneSetpointRequired == 0)
            {
                foreach (var ioModel in SetpointIoModels)
                {
                    ioModel.ResetSelectedItem();
                }
            }

            // Both caches are cleared after the reset so the next reads rebuild them for the new
            // choice.
            _setpointModels = null;
            _setpointIoModels = null;

            RaisePropertyChanged(nameof(SetpointModels));
            RaisePropertyChanged(nameof(SetpointIoModels));
            RaisePropertyChanged(nameof(SetpointIoSetupApplicable));
        }

        private void DifferentialGainRequiredOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_differentialGainsSelectionSetting, IsDifferentialGainRequired.ToString());

            if (IsDifferentialGainRequired == 0)
            {
                // Turning differential gain off returns the PID1 differential gain to its default,
                // so a hidden value cannot stay active on the drive.
                var pid1DiffGainModel = DiffGainModels.GetParameter(PidDiffGainsField.Pid1DifferentialGain);

                _parameterHelper.ToDefault(pid1DiffGainModel);
            }

            RaisePropertyChanged(nameof(DiffGainSetupApplicable));
        }

        private void PidErrorResponseInvertedOnChanged()
        {
            _settingsProvider.WriteDeviceSetting(_pidErrorResponseInsertedSelectionSetting, PidErrorResponseInverted.ToString());

            // 0 writes 0 to both invert parameters and 1 writes 1 to both; any other value is
            // persisted but changes neither parameter.
            var pid1RefInvertParam = _cachedParameterRepository.Parameter(PidSetupInvertField.Pid1RefInvert);

            var pid1FbkInvertParam = _cachedParameterRepository.Parameter(PidSetupInvertField.Pid1FbkInvert);

            if (PidErrorResponseInverted == 0)
            {
                pid1RefInvertParam?.SetValue(0);
                pid1FbkInvertParam?.SetValue(0);
            }
            else if (PidErrorResponseInverted == 1)
            {
                pid1RefInvertParam?.SetValue(1);
                pid1FbkInvertParam?.SetValue(1);
            }
        }

        private void Pid1EnableOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The enable value feeds IsFixedFrequencyOrSpeedApplication, so the view re-reads that
            // flag on every property change of the parameter.
            RaisePropertyChanged(nameof(IsFixedFrequencyOrSpeedApplication));
        }

        private void PidFeedbackInputIoModelOnSelectedItemChanged(object sender, IoSelectedItemChangedEventArgs e)
        {
            // A different input selection means a different mode parameter, so the view is told to
            // re-read the mode models.
            RaisePropertyChanged(nameof(PidFeedbackAnalogInputModeModels));
        }
        
        private void UserUnitSettingOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the selected unit matters: it clears the two caches whose models
            // carry the user unit symbol, so their next reads pick up the new symbol.
            if (e.PropertyName == nameof(IUserUnitSetting.UserUnitSelected))
            {
                _pidFeedbackModels = null;
                _setpointModels = null;

                RaisePropertyChanged(nameof(PidFeedbackModels));
                RaisePropertyChanged(nameof(SetpointModels));
            }
        }
    }
}
