/*
 * Builds the content for the Volume and Flow setup page: titles, descriptions, questions and
 * parameter models, each wrapped with context help that uses one shared prefix. Most getters read
 * model lists from the coordinator, stamp the help prefix on them and pass them through the
 * content factories, so each read returns freshly built content. The constructor subscribes to
 * change events from the coordinator, the scaling setting and the flow meter source parameter. The
 * handlers translate those changes into PropertyChanged notifications for the dependent content
 * properties, so bound views read them again. Two descriptions switch on whether that parameter's
 * value equals 1.
 */
using System.ComponentModel;
using System.Linq;
using AutoMapper;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.DataModel;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Fields.F600.VolumeAndFlow;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Settings;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    /// <summary>
    /// Holds no content of its own: each getter builds its content from the injected services when
    /// it is read.
    /// </summary>
    public sealed class VolumeAndFlowSetupContentService : ContentServiceBase, IVolumeAndFlowSetupContentService
    {
        /// <summary>
        /// Source of the model lists for most sections, and of the FlowMeterTypeSelectionApplicable
        /// flag that picks the title description and the fitted question.
        /// </summary>
        private readonly IVolumeAndFlowSetupCoordinator _coordinator;
        private readonly IContentRepository _contentRepository;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IVolumeAndFlowScalingSetting _volumeAndFlowScalingSetting;
        private readonly IMapper _mapper;
        /// <summary>
        /// Looked up once in the constructor and possibly null, so every read of it uses the
        /// null-conditional operator.
        /// </summary>
        private readonly IParameter _selectedFlowMeterParam;
        /// <summary>
        /// Every ContextHelpModel built here uses this as its prefix, and the title also uses it as
        /// its help id.
        /// </summary>
        private readonly string _helpContextPrefix = "tab-VolumeAndFlow";

        /// <summary>
        /// The parameter repository is used only here, to fetch the flow meter source parameter; it
        /// is not kept as a field.
        /// </summary>
        public VolumeAndFlowSetupContentService(IVolumeAndFlowSetupCoordinator coordinator, IContentRepository contentRepository, IParameterContentModelFactory parameterContentModelFactory, IIoParameterContentModelFactory ioParameterContentModelFactory, IVolumeAndFlowScalingSetting volumeAndFlowScalingSetting, ICachedParameterRepository parameterRepository, IMapper mapper)
        {
            _coordinator = coordinator;
            _contentRepository = contentRepository;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _volumeAndFlowScalingSetting = volumeAndFlowScalingSetting;
            _mapper = mapper;

            // The subscriptions made here are what keep the content properties in step with their
            // sources; without them the view would show stale content after a change.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _volumeAndFlowScalingSetting.PropertyChanged += VolumeAndFlowScalingSettingOnPropertyChanged;

            // If the repository returns null, the source-change subscription is skipped, and the
            // two descriptions that compare its value fall back to the pulsed text.
            _selectedFlowMeterParam = parameterRepository.Parameter(FlowMeterSourceField.CmdqFlowMeterSourceSelect);
            if (_selectedFlowMeterParam != null)
            {
                _selectedFlowMeterParam.PropertyChanged += SelectedFlowMeterParamOnPropertyChanged;
            }
        }

        /// <summary>
        /// Fires for any property change on the parameter, but only a change of Value matters here.
        /// </summary>
        private void SelectedFlowMeterParamOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The static Equals compares the strings without throwing on null, so an event with a
            // null PropertyName triggers nothing.
            if (Equals("Value", e.PropertyName))
            {
                // The I/O description depends on the selected flow meter.
                RaisePropertyChanged(nameof(FlowMeterIoContent));

                // Scaling parameters change attributes based on selecting the flow meter so the UI has to be refreshed.
                RaisePropertyChanged(nameof(ScalingContent));
            }
        }

        /// <summary>
        /// Each unit symbol feeds only its own content property, so each symbol change refreshes
        /// just the matching section.
        /// </summary>
        private void VolumeAndFlowScalingSettingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The units can be changed to be either a standard or non-standard for the type.  If the units change then the
            // content needs to be updated for the respective UI.
            if (Equals(e.PropertyName, nameof(_volumeAndFlowScalingSetting.VolumeScalingUnitSelectedSymbol)))
            {
                // VolumeScalingContent reads VolumeScalingUnitSelectedSymbol when it builds the
                // unit text, so it has to be read again.
                RaisePropertyChanged(nameof(VolumeScalingContent));
            }

            // Independent checks, not else-if; in practice a single event names only one property.
            if (Equals(e.PropertyName, nameof(_volumeAndFlowScalingSetting.FlowScalingUnitSelectedSymbol)))
            {
                RaisePropertyChanged(nameof(FlowScalingContent));
            }
        }

        /// <summary>
        /// Re-raises four of the coordinator's list changes as the matching content properties. A
        /// change to any other list, such as the time base or scaling lists, raises nothing here.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_coordinator.FlowMeterIoModels)))
            {
                RaisePropertyChanged(nameof(FlowMeterIoContent));
            }

            if (Equals(e.PropertyName, nameof(_coordinator.FlowMeterAnalogInputModeModels)))
            {
                RaisePropertyChanged(nameof(FlowMeterAnalogInputModeContent));
            }

            if (Equals(e.PropertyName, nameof(_coordinator.LowFlowStopModels)))
            {
                RaisePropertyChanged(nameof(LowFlowStopContent));
            }

            if (Equals(e.PropertyName, nameof(_coordinator.VolumeScalingAnalogMinMaxModels)))
            {
                RaisePropertyChanged(nameof(VolumeScalingAnalogMinMaxContent));
            }
        }

        /// <summary>
        /// Gets the title content.
        /// </summary>
        public IParameterContentModel TitleContent
        {
            get
            {
                    // the description (description below the title heading) varies based on whether there are a choice of two flowmeter types or only
                // a pulsed flow meter available.
                var description = _coordinator.FlowMeterTypeSelectionApplicable ? Resources.VolumeAndFlow_Description_PulsedAndAnalog : Resources.VolumeAndFlow_Description_Pulsed;
                // The same string serves as both the help id and the prefix for the title.
                var titleContextHelp = new ContextHelpModel { ContextHelpId = _helpContextPrefix, ContextHelpPrefix = _helpContextPrefix };

                // Description example: with FlowMeterTypeSelectionApplicable true, the
                // pulsed-and-analog text is chosen; otherwise the pulsed-only text is.
                return _parameterContentModelFactory.Build(Resources.VolumeAndFlow_Title, description, titleContextHelp);
            }
        }

        /// <summary>
        /// Gets the pulsed or analog content.
        /// </summary>
        public IParameterContentModel FlowMeterTypeContent
        {
            get
            {
                // Only the first model from the coordinator gets the caption and prefix; an empty
                // list leaves model null.
                var model = _coordinator.FlowMeterTypeModels.FirstOrDefault();
                if (model != null)
                {
                    model.Caption = Resources.VolumeAndFlow_FlowMeterType_Caption;
                    model.SetContextHelpPrefix(_helpContextPrefix);
                }

                // The array always holds one element, even when model is null.
                return _parameterContentModelFactory.Build(new[] { model });
            }
        }

        /// <summary>
        /// Gets the flow meter question.
        /// </summary>
        public IMultipleChoiceQuestionModel FlowMeterFittedQuestion
        {
            get
            {
                // The question varies based on whether there are a choice of two flowmeter types or only
                // a pulsed flow meter available.
                var question = _coordinator.FlowMeterTypeSelectionApplicable ? Resources.VolumeAndFlow_FlowMeter_Question : Resources.VolumeAndFlow_PulseFlowMeter_Question;

                // Items come from the repository's shared yes/no pairs, and the question text
                // follows the same applicability flag as the title description.
                return new MultipleChoiceQuestionModel
                {
                    Title = string.Empty,
                    Description = string.Empty,
                    Question = question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "volumeAndFlow_FlowMeterQuestion", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

        /// <summary>
        /// Gets the flow meter I/O content.
        /// </summary>
        public IIoParameterContentModel FlowMeterIoContent
        {
            get
            {
                // ToList materialises the sequence once, so the prefix stamping and the factory
                // work on the same list.
                var ioModels = _coordinator.FlowMeterIoModels.ToList();
                ioModels.SetContextHelpPrefix(_helpContextPrefix);

                // Example: when the parameter value equals 1, the analog description is used; for
                // any other value, or a null parameter, the pulsed description is used.
                var description = _selectedFlowMeterParam?.Value == (PValue)1m ? Resources.VolumeAndFlow_AnalogFlowMeter_Description : Resources.VolumeAndFlow_PulseFlowMeter_Description;
                var contextHelp = new ContextHelpModel { ContextHelpId = "volumeAndFlow_FlowMeterInput", ContextHelpPrefix = _helpContextPrefix };

                // The title is always the pulsed flow meter resource; only the description changes
                // with the selection.
                return _ioParameterContentModelFactory.Build(ioModels, Resources.VolumeAndFlow_PulseFlowMeter_Title, description, contextHelp);
            }
        }

        /// <summary>
        /// Gets the flow analog input mode content.
        /// </summary>
        public IParameterContentViewModel FlowMeterAnalogInputModeContent
        {
            get
            {
                // The only getter here that returns a view model: the factory output is converted
                // through AutoMapper.
                var models = _coordinator.FlowMeterAnalogInputModeModels.ToList();
                models.SetContextHelpPrefix(_helpContextPrefix);

                var paramContent = _parameterContentModelFactory.Build(models);
                // The conversion depends on a mapping to IParameterContentViewModel being
                // configured for the factory's output type.
                return _mapper.Map<IParameterContentViewModel>(paramContent);
            }
        }

        /// <summary>
        /// Gets the analog volume content min and max.
        /// </summary>
        public IParameterContentModel VolumeScalingAnalogMinMaxContent
        {
            get
            {
                var models = _coordinator.VolumeScalingAnalogMinMaxModels.ToList();
                models.SetContextHelpPrefix(_helpContextPrefix);

                // Rebuilt whenever the coordinator raises VolumeScalingAnalogMinMaxModels, through
                // CoordinatorOnPropertyChanged.
                return _parameterContentModelFactory.Build(models);
            }
        }

        /// <summary>
        /// Gets the analog volume content for the time base.
        /// </summary>
        public IParameterContentModel VolumeScalingAnalogTimeBaseContent
        {
            get
            {
                // No handler raises a change for this property, so bound views refresh it only
                // when they read it again.
                var models = _coordinator.VolumeScalingAnalogTimeBaseModels.ToList();
                models.SetContextHelpPrefix(_helpContextPrefix);

                // Passes an empty title with a fixed description and help id.
                return _parameterContentModelFactory.Build(models, "", Resources.VolumeAndFlowSetup_VolumeScalingAnalogTimeBase_Description, new ContextHelpModel { ContextHelpId = "Pr-CmdqFlowMeterAnalogTimeBase", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        /// <summary>
        /// Gets the flow and volume scaling single content.
        /// </summary>
        public IParameterContentModel ScalingContent
        {
            get
            {
                // Uses the same value-equals-1 test as FlowMeterIoContent, and for the same reason
                // SelectedFlowMeterParamOnPropertyChanged raises both properties.
                var description = _selectedFlowMeterParam?.Value == (PValue)1m ? Resources.VolumeAndFlow_AnalogScaling_Description : Resources.VolumeAndFlow_PulsedScaling_Description;

                var contextHelp = new ContextHelpModel { ContextHelpId = "volumeAndFlow_Scaling", ContextHelpPrefix = _helpContextPrefix };

                return _parameterContentModelFactory.Build(Resources.VolumeAndFlow_Scaling_Title, description, contextHelp);
            }
        }

        /// <summary>
        /// Gets the flow scaling content.
        /// </summary>
        public IParameterContentModel FlowScalingContent
        {
            get
            {
                // Only the first model gets the unit symbol and help prefix; any further models
                // reach the factory as the coordinator supplied them.
                var models = _coordinator.FlowScalingModels.ToList();

                var model = models.FirstOrDefault();
                if (model != null)
                {
                    // Example: a null or empty selected symbol gives an empty UnitSymbol;
                    // otherwise string.Format places the symbol into the resource template.
                    var symbol = string.IsNullOrEmpty(_volumeAndFlowScalingSetting.FlowScalingUnitSelectedSymbol)
                        ? string.Empty
                        : string.Format(Resources.VolumeAndFlowScalingSelectedUnitTextTemplate, _volumeAndFlowScalingSetting.FlowScalingUnitSelectedSymbol);
                    model.UnitSymbol = symbol;
                    model.SetContextHelpPrefix(_helpContextPrefix);
                }

                // Re-raised through VolumeAndFlowScalingSettingOnPropertyChanged when
                // FlowScalingUnitSelectedSymbol changes.
                return _parameterContentModelFactory.Build(models, "", Resources.VolumeAndFlow_FlowAndVolume_FlowScaling_Description, new ContextHelpModel { ContextHelpId = "Pr-CmdqFlowScaling", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        /// <summary>
        /// Gets the volume scaling content.
        /// </summary>
        public IParameterContentModel VolumeScalingContent
        {
            get
            {
                var models = _coordinator.VolumeScalingModels.ToList();

                // Mirrors FlowScalingContent, but uses the volume models, the volume unit symbol
                // and the volume help id.
                var model = models.FirstOrDefault();
                if (model != null)
                {
                    var symbol = string.IsNullOrEmpty(_volumeAndFlowScalingSetting.VolumeScalingUnitSelectedSymbol)
                        ? string.Empty
                        : string.Format(Resources.VolumeAndFlowScalingSelectedUnitTextTemplate, _volumeAndFlowScalingSetting.VolumeScalingUnitSelectedSymbol);
                    model.UnitSymbol = symbol;
                    model.SetContextHelpPrefix(_helpContextPrefix);
                }

                return _parameterContentModelFactory.Build(models, "", Resources.VolumeAndFlow_FlowAndVolume_VolumeScaling_Description, new ContextHelpModel { ContextHelpId = "Pr-CmdqVolumeScaling", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        /// <summary>
        /// Gets the low flow stop question.
        /// </summary>
        public IMultipleChoiceQuestionModel LowFlowStopQuestion
        {
            get
            {
                // Unlike the fitted question, this one carries a title and description, with
                // separate help for the title and for the question.
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.VolumeAndFlow_LowFlow_Title,
                    Description = Resources.VolumeAndFlow_LowFlow_Description,
                    Question = Resources.VolumeAndFlow_LowFlow_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "volumeAndFlow_LowFlowStop", ContextHelpPrefix = _helpContextPrefix },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "volumeAndFlow_LowFlowStopQuestion", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

        /// <summary>
        /// Gets the low flow stop content.
        /// </summary>
        public IParameterContentModel LowFlowStopContent
        {
            get
            {
                // Refreshed when the coordinator raises LowFlowStopModels.
                var models = _coordinator.LowFlowStopModels.ToList();
                models.SetContextHelpPrefix(_helpContextPrefix);

                return _parameterContentModelFactory.Build(models);
            }
        }

        /// <summary>
        /// Gets the flow scaling unit question.
        /// </summary>
        public IMultipleChoiceQuestionModel FlowScalingUnitQuestion
        {
            get
            {
                // Select is lazy, so the unit list is read and projected whenever Items is
                // enumerated; each key is the unit's Item cast to long, and each value is its
                // Name.
                return new MultipleChoiceQuestionModel
                {
                    Question = Resources.VolumeAndFlow_FlowScaling_Question,
                    Items = _volumeAndFlowScalingSetting.FlowScalingUnits.Select(x => new NullableKeyValuePair<long, string>((long)x.Item, x.Name)),
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "volumeAndFlow_UnitScaling", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

        /// <summary>
        /// Gets the volume scaling unit question.
        /// </summary>
        public IMultipleChoiceQuestionModel VolumeScalingUnitQuestion
        {
            get
            {
                // Shares its help id with the flow unit question; only the question text and the
                // unit list differ.
                return new MultipleChoiceQuestionModel
                {
                    Question = Resources.VolumeAndFlow_VolumeScaling_Question,
                    Items = _volumeAndFlowScalingSetting.VolumeScalingUnits.Select(x => new NullableKeyValuePair<long, string>((long)x.Item, x.Name)),
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "volumeAndFlow_UnitScaling", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }
    }
}
