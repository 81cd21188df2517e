/*
 * Backs a mechanical brake setup page: it builds parameter panels, a brake timing diagram and two
 * digital IO selectors from the connected drive's parameters. The constructor zeroes a default
 * parameter group and reads the persisted braking-resistor flag. It then builds each panel by
 * creating parameter models for a field enum, wrapping them in a content model and mapping that to
 * a view model. The brake-enable switch drives the rest of the page. A zero value clears both IO
 * selections and three diagram delays, and any positive value shows the settings panel. The IO
 * selectors are rebuilt whenever the option module service reports a new selected device.
 */
namespace RENLEZA.Aoi.PageViewModels.PlcCm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using AutoMapper;
    using FenveZa.Common.Devices;
    using FenveZa.Common.Utils;
    using FenveZa.Connect.Extensions;
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using Enum = System.Enum;
    using global::RENLEZA.Aoi.Configuration.PlcCm;
    using global::RENLEZA.Aoi.DataModel;
    using global::RENLEZA.Aoi.Enums;
    using global::RENLEZA.Aoi.ExtensionMethods;
    using global::RENLEZA.Aoi.Factories;
    using global::RENLEZA.Aoi.Fields.PlcCm;
    using global::RENLEZA.Aoi.Helpers;
    using global::RENLEZA.Aoi.Models;
    using global::RENLEZA.Aoi.Models.Content;
    using global::RENLEZA.Aoi.Models.Io;
    using global::RENLEZA.Aoi.Properties;
    using global::RENLEZA.Aoi.Repositories;
    using global::RENLEZA.Aoi.Services.AggregateService;
    using global::RENLEZA.Aoi.Services.OptionModuleService;
    using global::RENLEZA.Aoi.ViewModels;
    using global::RENLEZA.Aoi.ViewModels.Content;
    using global::RENLEZA.Aoi.ViewModels.Parameter;
    using global::RENLEZA.Aoi.ViewModels.PlcCm;

    public sealed class MechanicalBrakePageViewModel : PageViewModelBase
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IDataRepository _dataRepository;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IMapper _mapper;

        private bool _isEnabledDynamic;
        private bool _isSettingsVisibleVisible;
        private bool _isMechanicalSettingsVisible;
        
        private IIoParameterModel _ioParameterModelBrakeControl;
        private IIoParameterModel _ioParameterModelBrakeRelease;

        public IIoParameterModel IoParameterModelBrakeControl
        {
            get => _ioParameterModelBrakeControl;
            set => SetProperty(ref _ioParameterModelBrakeControl, value);
        }

        public IIoParameterModel IoParameterModelBrakeRelease
        {
            get => _ioParameterModelBrakeRelease;
            set => SetProperty(ref _ioParameterModelBrakeRelease, value);
        }

        public MechanicalBrakePageViewModel(
            IPageViewModelAggregateService aggregateService,
            ICachedParameterRepository cachedParameterRepository,
            IParameterContentModelFactory parameterContentModelFactory,
            IAxisConfiguration axisConfiguration,
            ISettingsProvider settingsProvider,
            IDataRepository dataRepository,
            IIoParameterModelFactory ioParameterModelFactory,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IOptionModuleService optionModuleService)
            : base(aggregateService)
        {
            _connectDevice = aggregateService.ConnectDevice;
            _cachedParameterRepository = cachedParameterRepository;
            _parameterContentModelFactory = parameterContentModelFactory;
            _axisConfiguration = axisConfiguration;
            _settingsProvider = settingsProvider;
            _dataRepository = dataRepository;
            _ioParameterModelFactory = ioParameterModelFactory;
            _parameterModelFactory = parameterModelFactory;
            _mapper = mapper;
            // The lambda runs InitializeParametersIo, which replaces the IO model properties; the
            // subscription is never removed, so it lives as long as the service holds it.
            optionModuleService.OptionModuleSelectedDeviceChanged +=
                (sender, args) => { InitializeParametersIo(); };

            DefaultParameters();
            ApplicationMenuParameterCaptionSetter();

            // Assigning through the property, not the field, also writes the value read back to
            // the settings provider; false is the default when nothing is stored yet.
            IsEnabledDynamic = _settingsProvider.ReadDeviceSetting(
                SettingNameIsDynamicBrakingResistorFitted,
                false);

            ParametersDynamicSettings = GetParameterContentViewModel(
                GetParameterContentModel<MechanicalBrakeControlSetupViewDynamicField>);
            ParametersBrakeControlSettings = GetParameterContentViewModel(
                GetParameterContentModel<MechanicalBrakeControlSetupViewStopAndRampField>);
            ParametersMechanicalSettings = GetParameterContentViewModel(
                GetParameterContentModel<MechanicalBrakeControlSetupViewSettingsField>);

            InitializeParametersBrakeForcing();

            // The switch content model is kept in a local so the same model instance is hooked by
            // BrakeControlSwitchSetter and later mapped into BrakeControlSwitch.
            var parameterContentModelBrakeControlSwitch = GetParameterContentModel<MechanicalBrakeControlSetupViewSwitchField>();
            var brakeControlSwitch = parameterContentModelBrakeControlSwitch.Parameters.GetParameter(
                MechanicalBrakeControlSetupViewSwitchField.BcEnable);
            // When the switch parameter is absent the constructor stops here, so
            // BrakeDiagramParameters, BrakeControlSwitch and both IO models stay unset.
            if (brakeControlSwitch == null)
            {
                return;
            }

            // Must run before BrakeControlSwitchSetter: a switch value of zero makes
            // BrakeControlSwitchAssociatedPropertiesSetter read BrakeDiagramParameters.Models,
            // which would be null otherwise.
            BrakeDiagramParameters = CreateImageLegendTitleViewModel();
            InitializeParametersIo();

            BrakeControlSwitchSetter(brakeControlSwitch);

            // IsShowSettingsSetter and the PropertyChanged handler both read this property, so it
            // has to be assigned before the next call.
            BrakeControlSwitch = GetParameterContentViewModel(() => parameterContentModelBrakeControlSwitch);
            IsShowSettingsSetter();
        }

        public bool IsEnabledDynamic
        {
            get => _isEnabledDynamic;
            set
            {
                SetProperty(ref _isEnabledDynamic, value);
                // The write happens on every assignment, changed or not, storing the text "True"
                // or "False" from bool.ToString().
                _settingsProvider.WriteDeviceSetting(SettingNameIsDynamicBrakingResistorFitted, value.ToString());
            }
        }

        public bool IsSettingsVisible
        {
            get => _isSettingsVisibleVisible;
            set => SetProperty(ref _isSettingsVisibleVisible, value);
        }

        public bool IsMechanicalSettingsVisible
        {
            get => _isMechanicalSettingsVisible;
            set => SetProperty(ref _isMechanicalSettingsVisible, value);
        }

        /// <summary>
        /// Read from the axis configuration on each get, so it is never cached here.
        /// </summary>
        public bool IsAmcControlType => _axisConfiguration.IsAmcRelatedControlType;

        public IParameterContentViewModel BrakeControlSwitch { get; }
        public IParameterContentViewModel ParametersBrakeForcing { get; private set; }
        public IParameterContentViewModel ParametersDynamicSettings { get; }
        public IParameterContentViewModel ParametersBrakeControlSettings { get; }
        public IParameterContentViewModel ParametersMechanicalSettings { get; }
        public BrakeDiagramParameterViewModel BrakeDiagramParameters { get; }

        /// <summary>
        /// Key under which the braking-resistor flag is stored per device by the settings provider.
        /// </summary>
        private string SettingNameIsDynamicBrakingResistorFitted => "CT.Aoi.ViewModels.AoiViewModel.MechanicalBrakeControlSetupViewModel.IsDynamicBrakingResistorFitted";

        /// <summary>
        /// Always rebuilds the brake control output selector; the brake release input selector is
        /// rebuilt only for non-Unidrive drives outside open-loop mode, and the two are then
        /// cross-wired.
        /// </summary>
        public void InitializeParametersIo()
        {
            IoParameterModelBrakeControl = _ioParameterModelFactory.Build<MechanicalBrakeControlSetupIoField>(
                MechanicalBrakeControlSetupIoField.AppsMenu1ReadWriteBit50,
                IoDirection.AllOutput,
                IoType.Digital,
                Resources.MechanicalBrakeControlSetupViewSelectBrakeControl);

            // Mode is read from the connect device's Mode value through an int cast, so it
            // reflects the drive mode at the moment of the call.
            var mode = (DriveModes)(int)_connectDevice.Mode.Value;

            // On this early return IoParameterModelBrakeRelease is not touched, so it keeps
            // whatever model an earlier call assigned, or stays null.
            if (_connectDevice.UnderlyingDevice.Classifier.IsOneOf(Products.Unidrive) || mode == DriveModes.OpenLoop)
            {
                return;
            }

            IoParameterModelBrakeRelease = _ioParameterModelFactory.Build<MechanicalBrakeControlSetupIoField>(
                MechanicalBrakeControlSetupIoField.BcExternalBrakeReleasedIndicator,
                IoDirection.AllInput,
                IoType.Digital,
                Resources.MechanicalBrakeControlSetupViewSelectBrakeRelease);

            // Removing before adding means that, if the factory hands back instances already
            // wired, each handler ends up attached once rather than twice.
            IoParameterModelBrakeControl.SelectedItemChanged -= IoParameterModelBrakeRelease.OnRemoteSelectedItemChanged;
            IoParameterModelBrakeRelease.SelectedItemChanged -= IoParameterModelBrakeControl.OnRemoteSelectedItemChanged;

            // Each selector's SelectedItemChanged is forwarded to the other's
            // OnRemoteSelectedItemChanged, so a choice made in one is reported to its partner.
            IoParameterModelBrakeControl.SelectedItemChanged += IoParameterModelBrakeRelease.OnRemoteSelectedItemChanged;
            IoParameterModelBrakeRelease.SelectedItemChanged += IoParameterModelBrakeControl.OnRemoteSelectedItemChanged;
        }

        /// <summary>
        /// Hooks the switch's PropertyChanged, applies the zero-value reset for its current value,
        /// then presents it as a two-item enum with localized captions.
        /// </summary>
        private void BrakeControlSwitchSetter(IParameterModel brakeControlSwitch)
        {
            if (brakeControlSwitch == null)
            {
                return;
            }

            brakeControlSwitch.PropertyChanged += BrakeControlSwitch_PropertyChanged;
            // Runs once with the initial value, so a switch already at zero clears the IO
            // selections and diagram delays during construction.
            BrakeControlSwitchAssociatedPropertiesSetter(brakeControlSwitch);

            // Unidrive drives use raw value 3 for Enable and other products use 1;
            // IsShowSettingsSetter treats any value above zero as enabled, so both work there.
            if (brakeControlSwitch.ParentMenu.ParentDevice.Classifier.IsOneOf(Products.Unidrive))
            {
                var mnemonicsKVPairs = new List<NullableKeyValuePair<long, string>>
                {
                    new NullableKeyValuePair<long, string>(0L, Resources.Disable),
                    new NullableKeyValuePair<long, string>(3L, Resources.Enable),
                };

                brakeControlSwitch.OverrideMnemonicCaptionList(mnemonicsKVPairs);
            }
            else
            {
                var mnemonicsKVPairs = new List<NullableKeyValuePair<long, string>>
                {
                    new NullableKeyValuePair<long, string>(0L, Resources.Disable),
                    new NullableKeyValuePair<long, string>(1L, Resources.Enable),
                };

                brakeControlSwitch.OverrideMnemonicCaptionList(mnemonicsKVPairs);
            }

            // Overriding the type to Enum after setting the caption list makes the view offer the
            // two mnemonics, not a raw number.
            brakeControlSwitch.OverrideType(FenveZa.Parameters.ParameterType.Enum);
            brakeControlSwitch.Caption = Resources.MechanicalBrakeControlEnableText;
        }

        /// <summary>
        /// Sets every parameter of the default field group to zero; null entries in the group are
        /// skipped by the null-conditional call.
        /// </summary>
        private void DefaultParameters()
        {
            var defaultBrakeVivwParameters =
                GetParameterContentModel<MechanicalBrakeControlSetupViewDefaultField>();

            foreach (var parameter in defaultBrakeVivwParameters.Parameters)
            {
                parameter?.SetValue(decimal.Zero);
            }
        }

        private void ApplicationMenuParameterCaptionSetter()
        {
            // Both parameters come from the cached repository; if either is missing, no caption is
            // changed.
            var brakeRelease = _cachedParameterRepository.Parameter(MechanicalBrakeControlSetupField.BcRelease);
            var appsMenuIo = _cachedParameterRepository.Parameter(MechanicalBrakeControlSetupIoField.AppsMenu1ReadWriteBit50);

            if (brakeRelease == null || appsMenuIo == null)
            {
                return;
            }

            // For example, a brake release caption of "Brake Release" gives the IO parameter the
            // caption "PLC Brake Release".
            appsMenuIo.Caption = $"PLC {brakeRelease.Caption}";
        }

        /// <summary>
        /// Recasts the first forcing parameter as an Apply (0) / Release (1) enum with its own
        /// caption and description; other parameters in the group are left as built.
        /// </summary>
        private void InitializeParametersBrakeForcing()
        {
            var parameterContentModelForcing = GetParameterContentModel<MechanicalBrakeControlSetupViewForcingField>();
            var firstOrDefault = parameterContentModelForcing.Parameters.FirstOrDefault();
            if (firstOrDefault != null)
            {
                var mnemonicsKVPairs = new List<NullableKeyValuePair<long, string>>
                {
                    new NullableKeyValuePair<long, string>(0L, Resources.MechanicalBrakeControlSetupViewForcingApply),
                    new NullableKeyValuePair<long, string>(1L, Resources.MechanicalBrakeControlSetupViewForcingRelease)
                };
                firstOrDefault.OverrideMnemonicCaptionList(mnemonicsKVPairs);
                firstOrDefault.OverrideType(FenveZa.Parameters.ParameterType.Enum);

                firstOrDefault.Caption = Resources.MechanicalBrakeControlSetupViewForcingCaption;
                firstOrDefault.Description = Resources.MechanicalBrakeControlSetupViewForcingDescription;
            }

            // The view model is created even when the group is empty, so ParametersBrakeForcing is
            // never null after this method.
            ParametersBrakeForcing = GetParameterContentViewModel(() => parameterContentModelForcing);
        }

        /// <summary>
        /// Builds the timing diagram: it picks the drive-mode image, adjusts the brake delay
        /// parameter for closed or non-closed loop, and lays out editable boxes and plain labels
        /// via GetModelsAndLabels.
        /// </summary>
        private BrakeDiagramParameterViewModel CreateImageLegendTitleViewModel()
        {
            BitmapImage GetImage()
            {
                // Here the mode comes from UnderlyingDevice.Mode, whereas InitializeParametersIo
                // and GetModelsAndLabels read _connectDevice.Mode.
                var mode = (DriveModes)(int)_connectDevice.UnderlyingDevice.Mode.Value;
                switch (mode)
                {
                    case DriveModes.OpenLoop:
                        return new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/BrakeDiagramOpenLoop.png"));
                    case DriveModes.ClosedLoopVector:
                    case DriveModes.SensorlessControl:
                        return new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/BrakeDiagramClosedLoop.png"));
                    // Modes not listed have no diagram image, so ImageDiagram is null.
                    default:
                        return null;
                }
            }

            var modelsParameters =
                GetParameterContentModel<MechanicalBrakeControlSetupViewImageParametersField>().Parameters.ToList();

            var brakeDelay =
                modelsParameters.GetParameter(MechanicalBrakeControlSetupViewImageParametersField.BcBrakeDelay);

            List<BrakeParameterViewModel> models;
            List<KeyValuePair<string, Thickness>> labels;

            // Besides choosing captions, this branch sets IsMechanicalSettingsVisible as a side
            // effect: false for closed loop and true otherwise.
            if (_axisConfiguration.IsClosedLoopControlType)
            {
                var brakeReleaseSpeed =
                    modelsParameters.GetParameter(MechanicalBrakeControlSetupViewImageParametersField.BcBrakeReleaseSpeed);

                // Removing the release speed keeps it from becoming an editable box; if the legend
                // table still lists it, GetModelsAndLabels shows it as a caption-only label.
                // Removing a null is a no-op on List.
                modelsParameters.Remove(brakeReleaseSpeed);

                IsMechanicalSettingsVisible = false;

                if (brakeDelay != null)
                {
                    // In closed loop the same BcBrakeDelay parameter is captioned and tooltipped
                    // as an apply delay; otherwise as a release delay.
                    brakeDelay.Caption = Resources.MechanicalBrakeControlSetupViewBrakeDelayApplyCaption;
                    brakeDelay.OverrideToolTip(Resources.MechanicalBrakeControlSetupViewBrakeDelayApplyTooltip);
                }
            }
            else
            {
                IsMechanicalSettingsVisible = true;

                if (brakeDelay != null)
                {
                    brakeDelay.Caption = Resources.MechanicalBrakeControlSetupViewBrakeDelayReleaseCaption;
                    brakeDelay.OverrideToolTip(Resources.MechanicalBrakeControlSetupViewBrakeDelayReleaseTooltip);
                }
            }

            GetModelsAndLabels(modelsParameters, out models, out labels);

            var viewModel = new BrakeDiagramParameterViewModel
            {
                ImageDiagram = GetImage(),
                Models = models,
                Labels = labels,
            };

            return viewModel;
        }

        /// <summary>
        /// Responds only to changes of the Value property, matched case-insensitively. It rereads
        /// the switch from BrakeControlSwitch rather than from the sender.
        /// </summary>
        private void BrakeControlSwitch_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs != null && eventArgs.PropertyName.Equals(nameof(IParameterViewModel.Value), StringComparison.OrdinalIgnoreCase))
            {
                var brakeControlSwitchViewModel = BrakeControlSwitch.Parameters.FirstOrDefault();
                BrakeControlSwitchAssociatedPropertiesSetter(brakeControlSwitchViewModel);
                IsShowSettingsSetter();
            }
        }

        /// <summary>
        /// Shows the settings panel when the switch value is above zero. For example, 3 gives 3
        /// &gt; 0 and shows it, 0 hides it, and a missing switch gives a null that compares false
        /// and hides it.
        /// </summary>
        private void IsShowSettingsSetter()
        {
            var brakeControl = BrakeControlSwitch.Parameters.FirstOrDefault();
            double? isShowSettings = (double?)brakeControl?.Value;
            const double defaultValue = 0d;

            IsSettingsVisible = isShowSettings > defaultValue;
        }

        /// <summary>
        /// A zero switch value clears both IO selections and zeroes the brake delay, post-release
        /// delay and apply delay shown in the diagram; non-zero values change nothing here.
        /// </summary>
        private void BrakeControlSwitchAssociatedPropertiesSetter(IParameter brakeControlSwitch)
        {
            if (brakeControlSwitch == null)
            {
                return;
            }

            if (brakeControlSwitch.Value == (PValue)decimal.Zero)
            {
                IoParameterModelBrakeControl?.ResetSelectedItem();
                IoParameterModelBrakeRelease?.ResetSelectedItem();

                // The search covers only parameters that became editable boxes in the diagram,
                // matched by enum member name ignoring case; a delay shown as a plain label, or
                // absent, is skipped by the null-conditional SetValue.
                var brakeDelay = BrakeDiagramParameters.Models
                    .SelectMany(m => m.ContentViewModel.Parameters)
                    .FirstOrDefault(p => string.Equals(p.Name, MechanicalBrakeControlSetupViewImageParametersField.BcBrakeDelay.ToString(), StringComparison.InvariantCultureIgnoreCase));

                brakeDelay?.SetValue(0.0m);

                var brakeReleaseDelay = BrakeDiagramParameters.Models
                    .SelectMany(m => m.ContentViewModel.Parameters)
                    .FirstOrDefault(p => string.Equals(p.Name, MechanicalBrakeControlSetupViewImageParametersField.BcPostBrakeReleaseDelay.ToString(), StringComparison.InvariantCultureIgnoreCase));

                brakeReleaseDelay?.SetValue(0.0m);

                var brakeApplyDelay = BrakeDiagramParameters.Models
                    .SelectMany(m => m.ContentViewModel.Parameters)
                    .FirstOrDefault(p => string.Equals(p.Name, MechanicalBrakeControlSetupViewImageParametersField.BcBrakeApplyDelay.ToString(), StringComparison.InvariantCultureIgnoreCase));

                brakeApplyDelay?.SetValue(0.0m);
            }
        }

        /// <summary>
        /// Builds one parameter model per member of field enum T and wraps them in a content model
        /// with empty title strings and a null final argument.
        /// </summary>
        private IParameterContentModel GetParameterContentModel<T>()
            where T : Enum
        {
            var contentViewModelList = _parameterModelFactory.Build<T>().ToList();

            var contentModel = _parameterContentModelFactory.Build(
                contentViewModelList,
                "",
                "",
                null);

            return contentModel;
        }

        /// <summary>
        /// The model is produced by calling the delegate only here, then mapped to the view-model
        /// interface through AutoMapper.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var contentModel = func();
            return _mapper.Map<IParameterContentViewModel>(contentModel);
        }

        /// <summary>
        /// Walks the legend table for the current drive mode. A row whose names match a diagram
        /// parameter becomes a one-parameter editable box at the row's position; otherwise the
        /// first of its names found in the cached repository becomes a caption label there.
        /// </summary>
        private void GetModelsAndLabels(
            IList<IParameterModel>          diagramParameterModels,
            out List<BrakeParameterViewModel>       modelsOut,
            out List<KeyValuePair<string, Thickness>> labelsOut)
        {
            modelsOut = new List<BrakeParameterViewModel>();
            labelsOut = new List<KeyValuePair<string, Thickness>>();

            var mode = (DriveModes)(int)_connectDevice.Mode.Value;

            foreach (var data in _dataRepository.GetLegendBrakeControlTable(mode))
            {
                // Takes the first diagram parameter, in list order, whose name equals any of the
                // row's names; the comparison uses Equals, so it is not relaxed for case here.
                var parameterToShow = diagramParameterModels.FirstOrDefault(p => data.ParameterName.Any(x => x.Equals(p.Name)));

                if (parameterToShow == null)
                {
                    IParameter dataParameter = null;

                    // Names are tried in the row's order and the first one the repository resolves
                    // wins; a row where none resolves adds neither a box nor a label.
                    foreach (var name in data.ParameterName)
                    {
                        dataParameter = _cachedParameterRepository.Parameter(name);

                        if (dataParameter != null)
                        {
                            break;
                        }
                    }

                    if (dataParameter != null)
                    {
                        labelsOut.Add(new KeyValuePair<string, Thickness>(dataParameter.Caption, data.Position));
                    }

                    continue;
                }

                // Each diagram parameter gets its own content model and view model, so every box
                // binds independently at its legend position.
                var parameterContentModel = _parameterContentModelFactory.Build(
                    new[] { parameterToShow },
                    "",
                    "",
                    null);

                var parameterContentViewModel = _mapper.Map<IParameterContentViewModel>(parameterContentModel);

                modelsOut.Add(new BrakeParameterViewModel
                {
                    Position = data.Position,
                    ContentViewModel = parameterContentViewModel,
                });
            }
        }
    }
}
