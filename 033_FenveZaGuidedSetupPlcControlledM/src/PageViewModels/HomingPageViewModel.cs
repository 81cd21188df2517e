/*
 * Backs a homing setup page. It builds four mapped parameter groups (freeze, hard stop, home limit
 * and movement), a fixed list of homing modes keyed -2 to 8, and a two-choice homing control
 * selector. The constructor builds the groups first, then the mode list, then the I/O parameters.
 * Only after that does it restore both selections from per-device settings, because restoring the
 * mode looks it up in that list. Both selection setters write their value back to the device
 * settings and drive visibility flags, and choosing mode -1 returns the sensor selections and
 * every parameter group to defaults.
 */
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Factories.Controls;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.Settings;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Io;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System;
using Enum = System.Enum;

namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    public sealed partial class HomingPageViewModel : PageViewModelBase
    {
        private readonly IParameterHelper _parameterHelper;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly ISettingsProvider _settingsProvider;
        /// <summary>
        /// Device-setting keys built once from the type's full name, so each page type keeps its
        /// own stored selections.
        /// </summary>
        private readonly string _connectSettingNameHomingMode;
        private readonly string _connectSettingNameHomingControl;
        private int _selectedIndexHomingControl;
        private bool _homingModeVisible;
        private bool _hardStopVisible;
        private bool _sensorVisible;
        private NullableKeyValuePair<decimal, string> _selectedItemHomingMode;
        private IHomingFreezeConfigurationControlViewModel _homingFreezeConfigurationControlViewModel;

        /// <summary>
        /// Sensor I/O models that are cleared when mode -1 is chosen; they can be null, so every
        /// use is null-conditional.
        /// </summary>
        private IIoParameterModel _ioParameterModelSensor;
        private IIoParameterModel _ioParameterModelPositiveSensor;
        private IIoParameterModel _ioParameterModelNegativeSensor;

        public IIoParameterViewModel IoParameterViewModelNegativeSensor { get; private set; }
        public IIoParameterViewModel IoParameterViewModelPositiveSensor { get; private set; }
        public IIoParameterViewModel IoParameterViewModelSensor { get; private set; }

        public HomingPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IParameterContentModelFactory parameterContentModelFactory,
            ICachedParameterRepository cachedParameterRepository,
            ISettingsProvider settingsProvider,
            ISystemUnitSetting systemUnitSetting,
            IParameterHelper parameterHelper,
            IIoParameterModelFactory ioParameterModelFactory,
            IHomingFreezeConfigurationControlViewModelFactory homingFreezeConfigurationControlViewModelFactory,
            IOptionModuleService optionModuleService) : base(aggregateService)
        {
            _settingsProvider = settingsProvider;
            SystemUnitSetting = systemUnitSetting;
            _parameterHelper = parameterHelper;
            _ioParameterModelFactory = ioParameterModelFactory;
            // Interpolating the enum member inserts its name, so this key is the type's full name,
            // a dot, then that member name; it stores the homing control index.
            _connectSettingNameHomingControl = $"{GetType().FullName}.{HomingSetupViewHomingMode.AmcHomeMode}";
            _connectSettingNameHomingMode = GetType().FullName + ".SelectedItemHomingMode";

            // Each change of the selected device re-runs InitializeParametersIo for the new
            // device.
            optionModuleService.OptionModuleSelectedDeviceChanged += (_, e) => InitializeParametersIo();

            #region Parameter content presenter
            ParametersFreeze = ProcessParameters(ParameterContentModelFactory<HomingSetupViewFreezeField>);

            // The freeze parameter's changes are forwarded as HomingFreezeConfigurationVisible,
            // because that property reads this parameter's value.
            ParametersFreeze
                .GetParameterViewModel(HomingSetupViewFreezeField.AmcHomeOnFreeze).PropertyChanged +=
                OnAmcHomeOnFreezeChanged;

            ParametersHardStop = ProcessParameters(ParameterContentModelFactory<HomingSetupViewHardStopField>);

            ParametersHomeLimit = BuildParametersHomeLimit();

            ParametersMovement = ProcessParameters(ParameterContentModelFactory<HomingSetupViewMovementField>);

            HomingFreezeConfigurationControlViewModel = homingFreezeConfigurationControlViewModelFactory.Build(cachedParameterRepository.Parameter);
            #endregion

            // Must run before SelectedItemHomingMode is restored below, since the restore searches
            // HomingModeParameters; the I/O setup also runs first so the sensor models exist if
            // the restored mode is -1 and resets them.
            InitializeParameters();
            InitializeParametersIo();

            HomingModeVisible = false;

            // Defaults to 0 when nothing is stored; the setter writes the value back and sets the
            // flags, so 0 shows the sensor section.
            SelectedIndexHomingControl = _settingsProvider.ReadDeviceSetting(_connectSettingNameHomingControl, 0);

            int selectedItemHomingModeKey = _settingsProvider.ReadDeviceSetting(_connectSettingNameHomingMode, -1);
            // First throws InvalidOperationException if the stored key is not one of -2 to 8. With
            // no stored value the key -1 is used, and if the change callback runs, it returns all
            // parameters to their defaults.
            SelectedItemHomingMode = HomingModeParameters.First(x => x.Key == selectedItemHomingModeKey);

            // Gives both limit-selector parameters three choices: 0 for none, 1 for the hard stop
            // detector and 2 for the matching hardware limit. It then forces them to enum type
            // before mapping, and a selector absent from the model is skipped by the
            // null-conditional calls.
            IParameterContentViewModel BuildParametersHomeLimit()
            {
                IParameterContentModel parameterContentModel = ParameterContentModelFactory<HomingSetupViewHomeLimitField>();

                IParameterModel positiveLimitSelectorParameter =
                    parameterContentModel.Parameters.GetParameter(HomingSetupViewHomeLimitField
                        .AmcPositiveLimitSelector);
                positiveLimitSelectorParameter?.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
                {
                    new(0, Resources.HomingLimitSourceSelectionNoSelection),
                    new(1, Resources.HomingLimitSourceSelectionHardStopDetector),
                    new(2, Resources.HomingLimitSourceSelectionPositiveHardwareLimit)
                });
                positiveLimitSelectorParameter?.OverrideType(ParameterType.Enum);

                IParameterModel negativeLimitSelectorParameter =
                    parameterContentModel.Parameters.GetParameter(HomingSetupViewHomeLimitField
                        .AmcNegativeLimitSelector);
                negativeLimitSelectorParameter?.OverrideMnemonicCaptionList(new List<NullableKeyValuePair<long, string>>
                {
                    new(0, Resources.HomingLimitSourceSelectionNoSelection),
                    new(1, Resources.HomingLimitSourceSelectionHardStopDetector),
                    new(2, Resources.HomingLimitSourceSelectionNegativeHardwareLimit)
                });
                negativeLimitSelectorParameter?.OverrideType(ParameterType.Enum);

                // The already-built model is wrapped in a lambda so it goes through the same
                // mapping as the other groups.
                return ProcessParameters(() => parameterContentModel);
            }

            // Builds one parameter model per field of enum T and wraps them in a content model,
            // passing empty strings and null for the remaining arguments.
            IParameterContentModel ParameterContentModelFactory<T>() where T : Enum
            {
                List<IParameterModel> parameterModels = parameterModelFactory.Build<T>().ToList();
                return parameterContentModelFactory.Build(parameterModels, "", "", null);
            }

            // Runs the factory, then maps the content model to its view model through AutoMapper.
            IParameterContentViewModel ProcessParameters(Func<IParameterContentModel> func)
            {
                IParameterContentModel parameterContentModel = func();
                return mapper.Map<IParameterContentViewModel>(parameterContentModel);
            }
        }

        private void OnAmcHomeOnFreezeChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HomingFreezeConfigurationVisible));
        }

        public bool HomingModeVisible
        {
            get => _homingModeVisible;
            private set => SetProperty(ref _homingModeVisible, value);
        }

        public bool HardStopVisible
        {
            get => _hardStopVisible;
            private set => SetProperty(ref _hardStopVisible, value);
        }

        public bool SensorVisible
        {
            get => _sensorVisible;
            private set => SetProperty(ref _sensorVisible, value);
        }

        /// <summary>
        /// Returns a new two-item list on each read; positions 0 and 1 are the indices
        /// SelectedIndexHomingControl acts on.
        /// </summary>
        public IEnumerable<string> ItemsHomingControl => new List<string>
        {
            Resources.HomingSetupViewQuestion1, Resources.HomingSetupViewQuestion2
        };

        public int SelectedIndexHomingControl
        {
            get => _selectedIndexHomingControl;
            // Every set writes the device setting, even when the value is unchanged. Index 1 shows
            // the hard stop section, 0 shows the sensor section, and any other value hides both.
            set
            {
                SetProperty(ref _selectedIndexHomingControl, value);
                _settingsProvider.WriteDeviceSetting(_connectSettingNameHomingControl, value.ToString());

                HardStopVisible = value == 1;
                SensorVisible = value == 0;
            }
        }

        public IParameterContentViewModel ParametersFreeze { get; }
        public IParameterContentViewModel ParametersHardStop { get; }
        public IParameterContentViewModel ParametersHomeLimit { get; }
        public IParameterContentViewModel ParametersMovement { get; }

        public IEnumerable<NullableKeyValuePair<decimal, string>> HomingModeParameters { get; private set; }


        public NullableKeyValuePair<decimal, string> SelectedItemHomingMode
        {
            get => _selectedItemHomingMode;
            // HomingModeParameter_OnValueChanged is handed to SetProperty as the change callback.
            // The key is written in invariant form so it reads back as the int the constructor
            // expects, for example -2 stored as "-2".
            set
            {
                SetProperty(ref _selectedItemHomingMode, value, HomingModeParameter_OnValueChanged);
                _settingsProvider.WriteDeviceSetting(_connectSettingNameHomingMode, value.Key.ToStringInvariant());
            }
        }

        public IHomingFreezeConfigurationControlViewModel HomingFreezeConfigurationControlViewModel
        {
            get => _homingFreezeConfigurationControlViewModel;
            private set => SetProperty(ref _homingFreezeConfigurationControlViewModel, value);
        }

        /// <summary>
        /// False only for mode 1; in that mode the freeze configuration is shown whatever the
        /// freeze parameter holds.
        /// </summary>
        public bool AmcHomeOnFreezeParameterEnabled => SelectedItemHomingMode.Key != 1;

        /// <summary>
        /// True when the freeze parameter is on or mode 1 is selected; for example, mode 4 with
        /// freeze off gives false.
        /// </summary>
        public bool HomingFreezeConfigurationVisible
            => ParametersFreeze.GetParameterViewModel(HomingSetupViewFreezeField.AmcHomeOnFreeze).Value.AsBool ||
               SelectedItemHomingMode.Key == 1;

        public ISystemUnitSetting SystemUnitSetting { get; }

        private void InitializeParameters()
        {
            // Keys -2 to 8, each labelled as key, dash, caption. The list is written in key order,
            // and OrderBy keeps it sorted.
            List<NullableKeyValuePair<decimal, string>> homingModeParameters =
                new List<NullableKeyValuePair<decimal, string>>
                {
                    new(-2, "-2 – " + Resources.HomingSetupViewHomeWithBackoff),
                    new(-1, "-1 – " + Resources.HomingSetupViewHomeAtCurrentPosition),
                    new(0, "0 – " + Resources.HomingSetupViewHomeManual),
                    new(1, "1 – " + Resources.HomingSetupViewHomeFreezeFlag),
                    new(2, "2 – " + Resources.HomingSetupViewHomePositiveLimit),
                    new(3, "3 – " + Resources.HomingSetupViewHomeNegativeLimit),
                    new(4, "4 – " + Resources.HomingSetupViewHomeSwitch),
                    new(5, "5 – " + Resources.HomingSetupViewHomeSwitchPosFor),
                    new(6, "6 – " + Resources.HomingSetupViewHomeSwitchPosRev),
                    new(7, "7 – " + Resources.HomingSetupViewHomeSwitchNegFor),
                    new(8, "8 – " + Resources.HomingSetupViewHomeSwitchNegRev),
                }.OrderBy(x => x.Key).ToList();

            HomingModeParameters = homingModeParameters;
        }

        /// <summary>
        /// Change callback for the homing mode: it updates the mode-dependent flags and, for mode
        /// -1 only, resets sensor selections and parameters to defaults.
        /// </summary>
        private void HomingModeParameter_OnValueChanged()
        {
            void DefaultParameters(IEnumerable<IParameter> parameters)
            {
                foreach (IParameter p in parameters)
                {
                    _parameterHelper.ToDefault(p);
                }
            }

            void UpdatedDefaults()
            {
                ParametersMovement.GetParameterViewModel(HomingSetupViewMovementField.AmcHomeCompleteWindow)
                    ?.SetValue(decimal.One);
            }

            // Only mode -1 hides the homing mode section.
            HomingModeVisible = SelectedItemHomingMode.Key != -1;

            // Both properties are computed from the selected key, so each mode change must
            // announce them.
            RaisePropertyChanged(nameof(HomingFreezeConfigurationVisible));
            RaisePropertyChanged(nameof(AmcHomeOnFreezeParameterEnabled));

            if (SelectedItemHomingMode.Key == -1)
            {
                _ioParameterModelSensor?.ResetSelectedItem();
                _ioParameterModelPositiveSensor?.ResetSelectedItem();
                _ioParameterModelNegativeSensor?.ResetSelectedItem();

                // Freeze, hard stop and movement parameters go through the parameter helper's
                // ToDefault, while home limit parameters are set from their own Default below.
                List<IParameter> allParameters = new();

                allParameters.AddRange(ParametersFreeze.Parameters.Select(x => x));
                allParameters.AddRange(ParametersHardStop.Parameters.Select(x => x));
                allParameters.AddRange(ParametersMovement.Parameters.Select(x => x));

                DefaultParameters(allParameters);

                // Each home limit parameter is set to its Default read as a decimal.
                foreach (IParameterViewModel parameter in ParametersHomeLimit.Parameters)
                {
                    parameter.SetValue(parameter.Default.AsDecimal);
                }

                // Runs last so that setting the complete window to 1 is not overwritten by the
                // defaults just applied.
                UpdatedDefaults();
            }
        }
    }
}
