/*
 * Builds the mechanical brake setup page: the brake-control switch, groups of brake settings, a
 * brake-forcing control and a timing diagram with editable parameters and caption labels placed at
 * fixed positions. The constructor first sets every default parameter to zero. It then builds each
 * parameter group from an enum of field identifiers, using the parameter model factory, the
 * content model factory and AutoMapper. Only when the switch parameter exists does it build the
 * diagram, the IO models and the switch view model, and it must do so in that order. The switch's
 * Value changes drive the resets and settings visibility, and the dynamic-braking flag is
 * persisted as a device setting.
 */
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.PlcControlledMotion.Configuration;
using FenveZa.GuidedSetup.PlcControlledMotion.Fields;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared.DataModel;
using FenveZa.GuidedSetup.Shared.Events;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService;
using FenveZa.GuidedSetup.Shared.ViewModels.Io;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using AutoMapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using FenveZa.Parameters.Values;
using System.Windows.Media.Imaging;
using Enum = System.Enum;
using FenveZa.GuidedSetup.Shared.Properties;
using FenveZa.Parameters;
namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    using ViewModels;
    using Res = Properties.Resources;

    public sealed partial class MechanicalBrakePageViewModel : Shared.ViewModels.PageViewModelBase
    {
        #region Fields

        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IAxisConfiguration _axisConfiguration;
        private readonly Connect.Extensions.ISettingsProvider _settingsProvider;
        private readonly IBrakeControlDataRepository _dataRepository;
        private readonly IIoParameterModelFactory _ioParameterModelFactory;
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IMapper _mapper;

        /// <summary>
        /// Backing store for IsEnabledDynamic; every assignment through the property is also
        /// written to the device settings.
        /// </summary>
        private bool _isEnabledDynamic;
        private bool _isSettingsVisibleVisible;
        private bool _isMechanicalSettingsVisible;

        /// <summary>
        /// IO models whose selections are cleared when the brake switch reads zero; they are
        /// accessed with null-conditionals, so either may be unset.
        /// </summary>
        private IIoParameterModel _ioParameterModelBrakeControl;
        private IIoParameterModel _ioParameterModelBrakeRelease;


        #endregion Fields

        #region Constructors

        public MechanicalBrakePageViewModel(
            IPageViewModelAggregateService aggregateService,
            ICachedParameterRepository cachedParameterRepository,
            IParameterContentModelFactory parameterContentModelFactory,
            IAxisConfiguration axisConfiguration,
            Connect.Extensions.ISettingsProvider settingsProvider,
            IBrakeControlDataRepository dataRepository,
            IIoParameterModelFactory ioParameterModelFactory,
            IParameterModelFactory parameterModelFactory,
            IMapper mapper,
            IOptionModuleService optionModuleService) : base(aggregateService)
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
            // Each time the option module's selected device changes, the IO parameter models are
            // rebuilt, so IO choices follow the newly selected device.
            optionModuleService.OptionModuleSelectedDeviceChanged += (sender, args) => { InitializeParametersIo(); };

            DefaultParameters();
            ApplicationMenuParameterCaptionSetter();

            // Restores the persisted flag, defaulting to false when no setting exists; the
            // property setter immediately writes the value back.
            IsEnabledDynamic = _settingsProvider.ReadDeviceSetting(SettingNameIsDynamicBrakingResistorFitted, false);

            // Sets the Dynamic Parameter group
            ParametersDynamicSettings = GetParameterContentViewModel(GetParameterContentModel<MechanicalBrakeControlSetupViewDynamicField>);

            //Sets the Brake Control Settings Parameter group
            ParametersBrakeControlSettings = GetParameterContentViewModel(GetParameterContentModel<MechanicalBrakeControlSetupViewStopAndRampField>);

            //Sets the Mechanical Settings Parameter group
            ParametersMechanicalSettings = GetParameterContentViewModel(GetParameterContentModel<MechanicalBrakeControlSetupViewSettingsField>);

            //Sets the BrakeForcing Settings Parameter group
            InitializeParametersBrakeForcing();

            // The switch is taken from a freshly built content model, so the PropertyChanged
            // subscription and the caption overrides apply to the same model that is later mapped
            // into BrakeControlSwitch.
            var brakeControlSwitchModel = GetParameterContentModel<MechanicalBrakeControlSetupViewSwitchField>();
            var brakeControlSwitch = brakeControlSwitchModel.Parameters.GetParameter(MechanicalBrakeControlSetupViewSwitchField.BcEnable);

            if (brakeControlSwitch != null)
            {
                // The diagram must exist before BrakeControlSwitchSetter runs, because a zero
                // switch value makes it search BrakeDiagramParameters.Models for delay parameters.
                BrakeDiagramParameters = CreateImageLegendTitleViewModel();
                InitializeParametersIo();
                BrakeControlSwitchSetter(brakeControlSwitch);
                // Assigned before IsShowSettingsSetter, which reads the first parameter of this
                // view model.
                BrakeControlSwitch = GetParameterContentViewModel(() => brakeControlSwitchModel);
                IsShowSettingsSetter();
            }
        }

        #endregion Constructors

        #region Properties

        public IIoParameterViewModel IoParameterViewModelBrakeControl { get; private set; }
        public IIoParameterViewModel IoParameterViewModelBrakeRelease { get; private set; }

        /// <summary>
        /// Writes the setting as the bool's string form, "True" or "False", on every set, even when
        /// the value is unchanged.
        /// </summary>
        public bool IsEnabledDynamic
        {
            get => _isEnabledDynamic;
            set
            {
                SetProperty(ref _isEnabledDynamic, value);
                _settingsProvider.WriteDeviceSetting(SettingNameIsDynamicBrakingResistorFitted, value.ToString());
            }
        }

        /// <summary>
        /// True while the brake switch holds a value above zero; recomputed whenever the switch
        /// Value changes.
        /// </summary>
        public bool IsSettingsVisible
        {
            get { return _isSettingsVisibleVisible; }
            set { SetProperty(ref _isSettingsVisibleVisible, value); }
        }

        /// <summary>
        /// Set while building the diagram: false for closed-loop control types, true otherwise.
        /// </summary>
        public bool IsMechanicalSettingsVisible
        {
            get { return _isMechanicalSettingsVisible; }
            set { SetProperty(ref _isMechanicalSettingsVisible, value); }
        }

        /// <summary>
        /// Read live from the axis configuration on each access; no change notification is raised
        /// for it.
        /// </summary>
        public bool IsAmcControlType => _axisConfiguration.IsAmcRelatedControlType;

        public IParameterContentViewModel BrakeControlSwitch { get; }

        public IParameterContentViewModel ParametersBrakeForcing { get; private set; }

        public IParameterContentViewModel ParametersDynamicSettings { get; }

        public IParameterContentViewModel ParametersBrakeControlSettings { get; }

        public IParameterContentViewModel ParametersMechanicalSettings { get; }

        public BrakeDiagramParameterViewModel BrakeDiagramParameters { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Wires the switch: it subscribes to value changes, applies the zero-value resets for the
        /// current value, and replaces its options with a two-item Disable/Enable list shown as an
        /// enum.
        /// </summary>
        private void BrakeControlSwitchSetter(IParameterModel brakeControlSwitch)
        {
            if (brakeControlSwitch is null)
                return;

            brakeControlSwitch.PropertyChanged += BrakeControlSwitch_PropertyChanged;
            BrakeControlSwitchAssociatedPropertiesSetter(brakeControlSwitch);

            // The numeric value behind "Enable" depends on the device classifier: 3 when the
            // product check passes, 1 otherwise. Because IsShowSettingsSetter only tests for a
            // value above zero, either enable value shows the settings.
            if (Devices.Products.IsOneOf(brakeControlSwitch.ParentMenu.ParentDevice.Classifier, 256))
            {
                var keys = new List<NullableKeyValuePair<long, string>>
                {
                    new (0, Resources.Disable),
                    new (3, Resources.Enable)
                };
                brakeControlSwitch.OverrideMnemonicCaptionList(keys);
            }
            else
            {
                var keys = new List<NullableKeyValuePair<long, string>>
                {
                    new (0, Resources.Disable),
                    new (1, Resources.Enable)
                };
                brakeControlSwitch.OverrideMnemonicCaptionList(keys);
            }
            
            // Forcing the type to Enum makes the control present the overridden caption list
            // rather than the raw number.
            brakeControlSwitch.OverrideType(FenveZa.Parameters.ParameterType.Enum);
            brakeControlSwitch.Caption = Res.MechanicalBrakeControlEnableText;
        }

        /// <summary>
        /// Sets each parameter in the default field group to zero when the page is built; null
        /// entries are skipped.
        /// </summary>
        private void DefaultParameters()
        {
            var brakeParameters = GetParameterContentModel<MechanicalBrakeControlSetupViewDefaultField>().Parameters;
            foreach (var parameter in brakeParameters)
            {
                parameter?.SetValue((PValue) 0);
            }
        }

        /// <summary>
        /// Labels the PLC read-write bit by prefixing "PLC " to the brake-release parameter's
        /// caption, for example "Brake Release" becomes "PLC Brake Release". If either parameter is
        /// missing from the cache, nothing changes.
        /// </summary>
        private void ApplicationMenuParameterCaptionSetter()
        {
            var sourceBitParameter = _cachedParameterRepository.Parameter(MechanicalBrakeControlSetupField.BcRelease);
            var brakePCSourceBitParameter = _cachedParameterRepository.Parameter(MechanicalBrakeControlSetupIoField.AppsMenu1ReadWriteBit50);
            if (sourceBitParameter is null || brakePCSourceBitParameter is null)
                return;

            brakePCSourceBitParameter.Caption = "PLC " + sourceBitParameter.Caption;
        }

        /// <summary>
        /// Only the first parameter of the forcing group is re-captioned as an Apply (0) / Release
        /// (1) enum. The content view model is built even when the group is empty.
        /// </summary>
        private void InitializeParametersBrakeForcing()
        {
            var parameterContentModel = GetParameterContentModel<MechanicalBrakeControlSetupViewForcingField>();
            var parameter = parameterContentModel.Parameters.FirstOrDefault();

            if (parameter is not null)
            {
                var keys = new List<NullableKeyValuePair<long, string>>
                {
                    new (0, Res.MechanicalBrakeControlSetupViewForcingApply),
                    new (1, Res.MechanicalBrakeControlSetupViewForcingRelease)
                };
                parameter.OverrideMnemonicCaptionList(keys);

                parameter.OverrideType(FenveZa.Parameters.ParameterType.Enum);
                parameter.Caption = Res.MechanicalBrakeControlSetupViewForcingCaption;
                parameter.Description = Res.MechanicalBrakeControlSetupViewForcingDescription;
            }

            ParametersBrakeForcing = GetParameterContentViewModel(() => parameterContentModel);
        }

        private BrakeDiagramParameterViewModel CreateImageLegendTitleViewModel()
        {
            // Picks the diagram from the drive mode: open loop gets the open-loop image, RFC-A and
            // Regen share the closed-loop image, and any other mode yields a null image.
            BitmapImage GetImage()
            {
                switch ((DriveModes)(int)_connectDevice.UnderlyingDevice.Mode.Value)
                {
                    case DriveModes.OpenLoop:
                        return new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/BrakeDiagramOpenLoop.png"));

                    case DriveModes.RfcA:
                    case DriveModes.Regen:
                        return new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/BrakeDiagramClosedLoop.png"));
                }

                return null;
            }

            var modelParameters =
                GetParameterContentModel<MechanicalBrakeControlSetupViewImageParametersField>().Parameters.ToList();

            var brakeDelayParameter = modelParameters.GetParameter(MechanicalBrakeControlSetupViewImageParametersField.BcBrakeDelay);

            // For closed-loop control the release-speed parameter is taken out of the list, so
            // SetModelsAndLabels cannot match it to an editable model. If the cached repository
            // still returns it, it appears only as a caption label. The brake delay is captioned
            // as an apply delay here, and as a release delay in the other branch.
            if (_axisConfiguration.IsClosedLoopControlType)
            {
                // Hide BrakeReleaseSpeed parameter
                var brakeReleaseSpeedParameter = modelParameters.GetParameter(MechanicalBrakeControlSetupViewImageParametersField.BcBrakeReleaseSpeed);
                modelParameters.Remove(brakeReleaseSpeedParameter);
                IsMechanicalSettingsVisible = false;

                if (brakeDelayParameter is not null)
                {
                    brakeDelayParameter.Caption = Res.MechanicalBrakeControlSetupViewBrakeDelayApplyCaption;
                    brakeDelayParameter.OverrideToolTip(Res.MechanicalBrakeControlSetupViewBrakeDelayApplyTooltip);
                }
            }
            else
            {
                IsMechanicalSettingsVisible = true;
                if (brakeDelayParameter is not null)
                {
                    brakeDelayParameter.Caption = Res.MechanicalBrakeControlSetupViewBrakeDelayReleaseCaption;
                    brakeDelayParameter.OverrideToolTip(Res.MechanicalBrakeControlSetupViewBrakeDelayReleaseTooltip);
                }
            }

            // The list passed here already reflects the removal above, which decides whether each
            // legend row becomes a model or a label.
            SetModelsAndLabels(modelParameters, out var models, out var labels);

            var brakeDiagramParameter = new BrakeDiagramParameterViewModel
            {
                ImageDiagram = GetImage(),
                Models = models,
                Labels = labels
            };

            return brakeDiagramParameter;
        }

        /// <summary>
        /// Reacts only to changes of the property named Value, compared case-insensitively. It
        /// reads the switch through the mapped view model rather than the sender.
        /// </summary>
        private void BrakeControlSwitch_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs != null && eventArgs.PropertyName.Equals("Value", StringComparison.OrdinalIgnoreCase))
            {
                var modelParameter = BrakeControlSwitch.Parameters.FirstOrDefault();
                BrakeControlSwitchAssociatedPropertiesSetter(modelParameter);
                IsShowSettingsSetter();
            }
        }

        /// <summary>
        /// A null parameter or value gives a null comparison, which is false, so the settings are
        /// hidden. A value of 3 gives 3 &gt; 0, which is true, so they are shown.
        /// </summary>
        private void IsShowSettingsSetter()
        {
            var parameter = BrakeControlSwitch.Parameters.FirstOrDefault();
            var switchValue = (double?)parameter?.Value;
            IsSettingsVisible = switchValue > 0.0;
        }

        /// <summary>
        /// Applies only when the switch is zero, meaning disabled. It clears both IO selections and
        /// sets the three brake delays to 0.1.
        /// </summary>
        private void BrakeControlSwitchAssociatedPropertiesSetter(IParameter brakeControlSwitch)
        {
            if (brakeControlSwitch is null)
                return;

            if (brakeControlSwitch.Value == (PValue)0)
            {
                _ioParameterModelBrakeControl?.ResetSelectedItem();
                _ioParameterModelBrakeRelease?.ResetSelectedItem();

                // Each delay is found by case-insensitive name across all the diagram's editable
                // models. A delay that ended up as a label, or is absent, is not found, and the
                // null-conditional skips it.
                var brakeDelay = BrakeDiagramParameters.Models.SelectMany(m => m.ContentViewModel.Parameters)
                    .FirstOrDefault(p => string.Equals(p.Name, MechanicalBrakeControlSetupViewImageParametersField.BcBrakeDelay.ToString(), StringComparison.InvariantCultureIgnoreCase));
                brakeDelay?.SetValue((PValue)0.1m);

                var postBrakeReleaseDelay = BrakeDiagramParameters.Models.SelectMany(m => m.ContentViewModel.Parameters)
                    .FirstOrDefault(p => string.Equals(p.Name, MechanicalBrakeControlSetupViewImageParametersField.BcPostBrakeReleaseDelay.ToString(), StringComparison.InvariantCultureIgnoreCase));
                postBrakeReleaseDelay?.SetValue((PValue)0.1m);

                var brakeApplyDelay = BrakeDiagramParameters.Models.SelectMany(m => m.ContentViewModel.Parameters)
                    .FirstOrDefault(p => string.Equals(p.Name, MechanicalBrakeControlSetupViewImageParametersField.BcBrakeApplyDelay.ToString(), StringComparison.InvariantCultureIgnoreCase));
                brakeApplyDelay?.SetValue((PValue)0.1m);
            }
        }

        /// <summary>
        /// Fixed key under which the dynamic-braking-resistor flag is stored in the device
        /// settings.
        /// </summary>
        private string SettingNameIsDynamicBrakingResistorFitted => "CT.Aoi.ViewModels.AoiViewModel.MechanicalBrakeControlSetupViewModel.IsDynamicBrakingResistorFitted";

        /// <summary>
        /// Builds one parameter model per member of the field enum T and wraps them in a content
        /// model with empty title and description and default context help.
        /// </summary>
        private IParameterContentModel GetParameterContentModel<T>() where T : Enum
        {
            var modelParameters = _parameterModelFactory.Build<T>().ToList();
            var contentModel = _parameterContentModelFactory.Build(modelParameters, "", "", contextHelp: default);

            return contentModel;
        }

        /// <summary>
        /// The factory delegate is called immediately; the resulting content model is mapped to a
        /// view model through AutoMapper.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var contentModel = func();
            var contentViewModel = _mapper.Map<IParameterContentViewModel>(contentModel);

            return contentViewModel;
        }

        /// <summary>
        /// Turns each legend row for the current drive mode into either an editable model or a
        /// caption label at the row's position.
        /// </summary>
        private void SetModelsAndLabels(IList<IParameterModel> diagramParameterModels, out List<BrakeParameterViewModel> modelsOut, out List<KeyValuePair<string, Thickness>> labelsOut)
        {
            modelsOut = new List<BrakeParameterViewModel>();
            labelsOut = new List<KeyValuePair<string, Thickness>>();
            // Uses the connected device's mode, so the legend rows follow the same drive mode that
            // selects the diagram image.
            var mode = (DriveModes)(int)_connectDevice.Mode.Value;
            foreach (var data in _dataRepository.GetLegendBrakeControlTable(mode))
            {
                // A row may list several candidate names, and the first diagram parameter whose
                // name equals any of them is used.
                var modelParameter = diagramParameterModels
                    .FirstOrDefault(p => data.ParameterName.Any(x => x.Equals(p.Name)));

                // With no editable match, the cached repository is tried name by name and the
                // first hit supplies the label caption. If no name resolves, the row adds nothing
                // at all.
                if (modelParameter is null)
                {
                    IParameter matchingParameter = null;

                    foreach (var p in data.ParameterName)
                    {
                        matchingParameter = _cachedParameterRepository.Parameter(p);

                        if (!(matchingParameter is null))
                            break;
                    }

                    if (!(matchingParameter is null))
                        labelsOut.Add(new(matchingParameter.Caption, data.Position));
                }
                else
                {
                    // Each matched parameter gets its own single-parameter content view model, so
                    // it can be placed at its own position on the diagram.
                    var contentModel = _parameterContentModelFactory.Build(new[] { modelParameter }, "", "", contextHelp: default);
                    var contentViewModel = _mapper.Map<IParameterContentViewModel>(contentModel);

                    modelsOut.Add(new()
                        { Position = data.Position, ContentViewModel = contentViewModel });
                }
            }
        }

        #endregion Methods
    }
}
