/*
 * Drives the homing setup page by holding four parameter groups (freeze, hard stop, home limit,
 * movement), three digital input IO models and a homing mode selector. Each parameter group is
 * built from a field enum through the factories and then mapped by AutoMapper into a view model.
 * The constructor must fill HomingModeParameters before it restores the stored homing mode,
 * because that lookup searches the list. The homing control index and the homing mode key are
 * written to device settings on every set, and the constructor reads them back with 0 and -1 as
 * the supplied defaults. Choosing mode key -1 clears the IO selections and restores the parameters
 * to their defaults.
 */
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using Enum = System.Enum;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Events;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Factories.Controls.HomingFreezeConfigurationControl.ViewModel;
using RENLEZA.Aoi.Fields.PlcCm;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.OptionModuleService;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Parameter;
using RENLEZA.Aoi.ViewModels.PlcCm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AutoMapper;

namespace RENLEZA.Aoi.PageViewModels.PlcCm;

/// <summary>
/// Property setters use the inherited SetProperty and RaisePropertyChanged, so bound views are
/// refreshed through the base class.
/// </summary>
public sealed class HomingPageViewModel : PageViewModelBase
{
    private readonly IParameterHelper _parameterHelper;
    private readonly IIoParameterModelFactory _ioParameterModelFactory;
    private readonly ISettingsProvider _settingsProvider;
    /// <summary>
    /// Setting key for the homing mode; it holds the key of SelectedItemHomingMode as text.
    /// </summary>
    private readonly string _connectSettingNameHomingMode;
    /// <summary>
    /// Setting key for the homing control index (0 or 1) chosen in ItemsHomingControl.
    /// </summary>
    private readonly string _connectSettingNameHomingControl;
    private int _selectedIndexHomingControl;
    private bool _homingModeVisible;
    private bool _hardStopVisible;
    private bool _sensorVisible;
    /// <summary>
    /// The key is decimal, and the constructor compares it against an int read from settings, for
    /// example -1 == -1m.
    /// </summary>
    private NullableKeyValuePair<decimal, string> _selectedItemHomingMode;
    private IHomingFreezeConfigurationControlViewModel _homingFreezeConfigurationControlViewModel;
    private IIoParameterModel _ioParameterModelNegativeSensor;
    private IIoParameterModel _ioParameterModelPositiveSensor;
    private IIoParameterModel _ioParameterModelSensor;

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
        // The enum member is interpolated by name, so the key ends in ".AmcHomeMode" after the
        // full type name.
        _connectSettingNameHomingControl = $"{GetType().FullName}.{HomingSetupViewHomingMode.AmcHomeMode}";
        _connectSettingNameHomingMode = $"{GetType().FullName}.SelectedItemHomingMode";

        // Rebuilding the IO models here replaces all three and rewires their cross notifications
        // for the newly selected device.
        optionModuleService.OptionModuleSelectedDeviceChanged +=
            (_, _) => { InitializeParametersIo(); };

        ParametersFreeze = ParametersFactory(() => BuildContentModel<HomingSetupViewFreezeField>());
        // Any property change on this parameter view model re-raises
        // HomingFreezeConfigurationVisible, which reads its Value.
        ParametersFreeze.GetParameterViewModel(HomingSetupViewFreezeField.AmcHomeOnFreeze).PropertyChanged +=
            OnAmcHomeOnFreezeChanged;

        ParametersHardStop = ParametersFactory(() => BuildContentModel<HomingSetupViewHardStopField>());

        // Built separately because its two limit selectors get custom caption lists before
        // mapping.
        ParametersHomeLimit = BuildHomeLimitParameters();

        ParametersMovement = ParametersFactory(() => BuildContentModel<HomingSetupViewMovementField>());

        HomingFreezeConfigurationControlViewModel = homingFreezeConfigurationControlViewModelFactory.Build(
            cachedParameterRepository.Parameter);

        // Must run before the lookup below; otherwise HomingModeParameters is still null when
        // First is called.
        InitializeParameters();
        // Builds the IO models before SelectedItemHomingMode is set, so a restored key of -1 has
        // models to reset.
        InitializeParametersIo();
        HomingModeVisible = false;

        // Goes through the setter, which writes the value back and sets the visibility flags: 0
        // shows the sensor section, 1 the hard stop section, any other value hides both.
        SelectedIndexHomingControl = _settingsProvider.ReadDeviceSetting(_connectSettingNameHomingControl, 0);

        var selectedItemHomingModeKey = _settingsProvider.ReadDeviceSetting(_connectSettingNameHomingMode, -1);
        // First throws InvalidOperationException if the stored key is not one of -2 through 8.
        SelectedItemHomingMode =
            HomingModeParameters.First(x => x.Key == selectedItemHomingModeKey);

        // Replaces the captions of both limit selectors with three choices: 0 none, 1 hard stop
        // detector, 2 the hardware limit on that side. Each selector is left unchanged when
        // GetParameter returns null for it.
        IParameterContentViewModel BuildHomeLimitParameters()
        {
            var models = BuildContentModel<HomingSetupViewHomeLimitField>();
            var parameterModel = models.Parameters.GetParameter(HomingSetupViewHomeLimitField
                .AmcPositiveLimitSelector);

            if (parameterModel != null)
            {
                var positiveValues = new List<NullableKeyValuePair<long, string>>()
                {
                    new(0, Resources.HomingLimitSourceSelectionNoSelection),
                    new(1, Resources.HomingLimitSourceSelectionHardStopDetector),
                    new(2, Resources.HomingLimitSourceSelectionPositiveHardwareLimit)
                };

                parameterModel.OverrideMnemonicCaptionList(positiveValues);
                // Switching the type to Enum makes the value use the caption list above.
                parameterModel.OverrideType(ParameterType.Enum);
            }

            var negativeModel = models.Parameters.GetParameter(HomingSetupViewHomeLimitField
                .AmcNegativeLimitSelector);
            if (negativeModel != null)
            {
                var negativeValues = new List<NullableKeyValuePair<long, string>>()
                {
                    new(0, Resources.HomingLimitSourceSelectionNoSelection),
                    new(1, Resources.HomingLimitSourceSelectionHardStopDetector),
                    new(2, Resources.HomingLimitSourceSelectionNegativeHardwareLimit)
                };

                negativeModel.OverrideMnemonicCaptionList(negativeValues);
                negativeModel.OverrideType(ParameterType.Enum);
            }

            // The models are already built, so the lambda only hands them to the shared mapping
            // step.
            return ParametersFactory(() => models);
        }

        // Gets the parameter models for field enum T, turns them into a list and wraps them in a
        // content model with two empty strings and null.
        IParameterContentModel BuildContentModel<T>() where T : Enum
        {
            var parameterModels = parameterModelFactory.Build<T>().ToList();

            return parameterContentModelFactory.Build(parameterModels, "", "", null);
        }

        // Invokes the builder and maps the resulting content model to its view model.
        IParameterContentViewModel ParametersFactory(Func<IParameterContentModel> func)
        {
            var parameterContentModel = func.Invoke();

            return mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }

    /// <summary>
    /// Raised for any property name on the freeze parameter, not only its value.
    /// </summary>
    private void OnAmcHomeOnFreezeChanged(object sender, PropertyChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(HomingFreezeConfigurationVisible));
    }

    public IIoParameterModel IoParameterModelNegativeSensor
    {
        get => _ioParameterModelNegativeSensor;
        set => SetProperty(ref _ioParameterModelNegativeSensor, value);
    }

    public IIoParameterModel IoParameterModelPositiveSensor
    {
        get => _ioParameterModelPositiveSensor;
        set => SetProperty(ref _ioParameterModelPositiveSensor, value);
    }

    public IIoParameterModel IoParameterModelSensor
    {
        get => _ioParameterModelSensor;
        set => SetProperty(ref _ioParameterModelSensor, value);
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
    /// A new list is created on every read.
    /// </summary>
    public IEnumerable<string> ItemsHomingControl =>
        new List<string>() { Resources.HomingSetupViewQuestion1, Resources.HomingSetupViewQuestion2 };

    public int SelectedIndexHomingControl
    {
        get => _selectedIndexHomingControl;
        set
        {
            // The setting is written and the flags are recalculated even when the value did not
            // change.
            SetProperty(ref _selectedIndexHomingControl, value);

            _settingsProvider.WriteDeviceSetting(_connectSettingNameHomingControl, value.ToString());
            // Values outside 0 and 1 set both flags to false.
            HardStopVisible = value == 1;
            SensorVisible = value == 0;
        }
    }

    public IParameterContentViewModel ParametersFreeze { get; }

    public IParameterContentViewModel ParametersHardStop { get; }

    public IParameterContentViewModel ParametersHomeLimit { get; }

    public IParameterContentViewModel ParametersMovement { get; }

    /// <summary>
    /// Holds keys -2 through 8 in ascending order, as built by InitializeParameters.
    /// </summary>
    public IEnumerable<NullableKeyValuePair<decimal, string>> HomingModeParameters { get; private set; }

    public NullableKeyValuePair<decimal, string> SelectedItemHomingMode
    {
        get => _selectedItemHomingMode;
        set
        {
            // HomingModeParameter_OnValueChanged is passed as the change callback; it refreshes
            // the visibility and may reset parameters.
            SetProperty(ref _selectedItemHomingMode, value, nameof(SelectedItemHomingMode), HomingModeParameter_OnValueChanged);

            // The key is stored as text, and the constructor reads it back as an int; for example
            // 4m is written as "4".
            _settingsProvider.WriteDeviceSetting(_connectSettingNameHomingMode, value.Key.ToStringInvariant());
        }
    }

    public IHomingFreezeConfigurationControlViewModel HomingFreezeConfigurationControlViewModel
    {
        get => _homingFreezeConfigurationControlViewModel;
        private set => SetProperty(ref _homingFreezeConfigurationControlViewModel, value);
    }

    /// <summary>
    /// False only for mode 1 (freeze flag), where the mode itself already means homing on freeze.
    /// </summary>
    public bool AmcHomeOnFreezeParameterEnabled
    {
        get { return SelectedItemHomingMode.Key != 1; }
    }

    public bool HomingFreezeConfigurationVisible
    {
        // True when AmcHomeOnFreeze is on or mode 1 is chosen. Example: flag off with mode 4 gives
        // false, and mode 1 gives true whatever the flag is.
        get
        {
            return
                ParametersFreeze
                    .GetParameterViewModel(HomingSetupViewFreezeField.AmcHomeOnFreeze)
                    .Value
                    .AsBool ||
                // Homing mode is freeze flag when active - 1 key selected.                
                SelectedItemHomingMode.Key == 1;
        }
    }

    public ISystemUnitSetting SystemUnitSetting { get; }

    /// <summary>
    /// Called from the constructor and on each device change; every call creates three new models.
    /// </summary>
    public void InitializeParametersIo()
    {
        // All three are digital inputs; the sensor model reads the home switch state and the other
        // two read the limit states.
        IoParameterModelSensor = _ioParameterModelFactory.Build<HomingSetupSensorIoField>(
            HomingSetupSensorIoField.AmcHomeSwitchState,
            IoDirection.AllInput,
            IoType.Digital,
            Resources.HomingSetupViewSensorConnect);

        IoParameterModelPositiveSensor = _ioParameterModelFactory.Build<HomingSetupSensorIoField>(
            HomingSetupSensorIoField.AmcPositiveLimitState,
            IoDirection.AllInput,
            IoType.Digital,
            Resources.HomingSetupViewPositiveSensor);

        IoParameterModelNegativeSensor = _ioParameterModelFactory.Build<HomingSetupSensorIoField>(
            HomingSetupSensorIoField.AmcNegativeLimitState,
            IoDirection.AllInput,
            IoType.Digital,
            Resources.HomingSetupViewNegativeSensor);

        // Each pairing is removed before it is added, so each handler stays attached once per pair
        // even if the factory returns instances that were wired before.
        IoParameterModelSensor.SelectedItemChanged -=
            IoParameterModelPositiveSensor.OnRemoteSelectedItemChanged;

        IoParameterModelSensor.SelectedItemChanged -=
            IoParameterModelNegativeSensor.OnRemoteSelectedItemChanged;

        IoParameterModelPositiveSensor.SelectedItemChanged -=
            IoParameterModelSensor.OnRemoteSelectedItemChanged;

        IoParameterModelPositiveSensor.SelectedItemChanged -=
            IoParameterModelNegativeSensor.OnRemoteSelectedItemChanged;

        IoParameterModelNegativeSensor.SelectedItemChanged -=
            IoParameterModelSensor.OnRemoteSelectedItemChanged;

        IoParameterModelNegativeSensor.SelectedItemChanged -=
            IoParameterModelPositiveSensor.OnRemoteSelectedItemChanged;

        // Forms a full mesh: the SelectedItemChanged event of each model notifies the other two,
        // giving six links in all.
        IoParameterModelSensor.SelectedItemChanged +=
            IoParameterModelPositiveSensor.OnRemoteSelectedItemChanged;

        IoParameterModelSensor.SelectedItemChanged +=
            IoParameterModelNegativeSensor.OnRemoteSelectedItemChanged;

        IoParameterModelPositiveSensor.SelectedItemChanged +=
            IoParameterModelSensor.OnRemoteSelectedItemChanged;

        IoParameterModelPositiveSensor.SelectedItemChanged +=
            IoParameterModelNegativeSensor.OnRemoteSelectedItemChanged;

        IoParameterModelNegativeSensor.SelectedItemChanged +=
            IoParameterModelSensor.OnRemoteSelectedItemChanged;

        IoParameterModelNegativeSensor.SelectedItemChanged +=
            IoParameterModelPositiveSensor.OnRemoteSelectedItemChanged;
    }

    private void InitializeParameters()
    {
        // Captions read "key – text", for example "4 – " followed by the home switch resource.
        var homingModeParameterValues = new List<NullableKeyValuePair<decimal, string>>
        {
            new NullableKeyValuePair<decimal, string>(-2, $"-2 – { Resources.HomingSetupViewHomeWithBackoff}"),
            new NullableKeyValuePair<decimal, string>(-1,
                $"-1 – {Resources.HomingSetupViewHomeAtCurrentPosition}"),
            new NullableKeyValuePair<decimal, string>(0, $"0 – {Resources.HomingSetupViewHomeManual}"),
            new NullableKeyValuePair<decimal, string>(1, $"1 – {Resources.HomingSetupViewHomeFreezeFlag}"),
            new NullableKeyValuePair<decimal, string>(2, $"2 – {Resources.HomingSetupViewHomePositiveLimit}"),
            new NullableKeyValuePair<decimal, string>(3, $"3 – {Resources.HomingSetupViewHomeNegativeLimit}"),
            new NullableKeyValuePair<decimal, string>(4, $"4 – {Resources.HomingSetupViewHomeSwitch}"),
            new NullableKeyValuePair<decimal, string>(5, $"5 – {Resources.HomingSetupViewHomeSwitchPosFor}"),
            new NullableKeyValuePair<decimal, string>(6,
                $"6 – {Resources.HomingSetupViewHomeSwitchPosRev}"),
            new NullableKeyValuePair<decimal, string>(7, $"7 – {Resources.HomingSetupViewHomeSwitchNegFor}"),
            new NullableKeyValuePair<decimal, string>(8, $"8 – {Resources.HomingSetupViewHomeSwitchNegRev }")
        }.OrderBy(x => x.Key).ToList();

        HomingModeParameters = homingModeParameterValues;
    }

    private void HomingModeParameter_OnValueChanged()
    {
        // The mode detail section is hidden only for key -1.
        HomingModeVisible = SelectedItemHomingMode.Key != -1;
        RaisePropertyChanged(nameof(HomingFreezeConfigurationVisible));
        RaisePropertyChanged(nameof(AmcHomeOnFreezeParameterEnabled));

        // Key -1 (home at current position) clears the IO selections and returns the parameter
        // groups to their defaults.
        if (SelectedItemHomingMode.Key == -1)
        {
            // The null checks allow this to run even when a model has not been built.
            IoParameterModelSensor?.ResetSelectedItem();
            IoParameterModelPositiveSensor?.ResetSelectedItem();
            IoParameterModelNegativeSensor?.ResetSelectedItem();

            // The freeze, hard stop and movement groups are reset through the parameter helper.
            var parameters = new List<IParameter>();
            parameters.AddRange(ParametersFreeze.Parameters.Select(x => x));
            parameters.AddRange(ParametersHardStop.Parameters.Select(x => x));
            parameters.AddRange(ParametersMovement.Parameters.Select(x => x));

            DefaultParameters(parameters);

            // Home limit parameters are set directly to their Default read as decimal instead of
            // going through the helper.
            foreach (var parameter in ParametersHomeLimit.Parameters)
            {
                // The cast throws InvalidCastException if an element does not implement
                // IParameter.
                var signedParameter = (IParameter)parameter;
                signedParameter.SetValue(signedParameter.Default.AsDecimal);
            }

            // Must run after the resets, or the defaults would overwrite the value set there.
            UpdatedDefaults();
        }

        void DefaultParameters(IEnumerable<IParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                _parameterHelper.ToDefault(parameter);
            }
        }

        // Sets AmcHomeCompleteWindow to 1 in place of its default; the null check skips this when
        // the movement group has no such parameter.
        void UpdatedDefaults()
        {
            ParametersMovement.GetParameterViewModel(HomingSetupViewMovementField.AmcHomeCompleteWindow)
                ?.SetValue(1m);
        }
    }
}
