/*
 * Supplies the motor setup page with its content: control configuration and nameplate parameter
 * sections, thermal protection I/O, and a yes/no thermal protection question. The parameter
 * sections read the motor setup coordinator, while the thermal sections read the thermal
 * protection coordinator. Each property get builds a new model from that coordinator's current
 * models. The constructor subscribes to the thermal coordinator's PropertyChanged, and the handler
 * re-raises change notices under this service's content property names. A bound view then reads
 * the getters again and receives freshly built content.
 */
namespace RENLEZA.Aoi.Services.ContentService.MotorSetup.F600
{
    using RENLEZA.Aoi.ContextHelp;
    using RENLEZA.Aoi.Coordinators.Motor;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.Models.Io;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Services.ContentService;
    using RENLEZA.Aoi.ViewModels;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using RENLEZA.Aoi.Properties;
    using SharedResources = RENLEZA.Aoi.Properties.Resources;

    /// <summary>
    /// motor setup page data service
    /// </summary>
    public sealed class MotorSetupContentService : BindableBase, IMotorSetupContentService
    {
        #region Fields

        private readonly IMotorSetupCoordinator _coordinator;
        /// <summary>
        /// Besides supplying the thermal I/O models, this is the only coordinator whose change
        /// notices this service listens to.
        /// </summary>
        private readonly IMotorThermalProtectionSetupCoordinator _thermalCoordinator;
        private readonly IContentRepository _contentRepository;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Builds only the thermal protection I/O section; the other sections use
        /// _parameterContentModelFactory.
        /// </summary>
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorSetupContentService" /> class.
        /// </summary>
        /// <param name="coordinator">The coordinator.</param>
        /// <param name="thermalCoordinator">The thermal coordinator.</param>
        /// <param name="contentRepository">The content repository.</param>
        /// <param name="parameterContentModelFactory">The parameter content model factory.</param>
        /// <param name="ioParameterContentModelFactory">The io parameter content model factory.</param>
        public MotorSetupContentService(IMotorSetupCoordinator coordinator,
            IMotorThermalProtectionSetupCoordinator thermalCoordinator,
            IContentRepository contentRepository,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory)
        {
            _coordinator = coordinator;
            _thermalCoordinator = thermalCoordinator;
            _contentRepository = contentRepository;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;

            // Subscribed after every field is assigned, so the handler cannot run against an
            // unassigned field.
            _thermalCoordinator.PropertyChanged += ThermalCoordinatorOnPropertyChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// gets the control configuration content
        /// </summary>
        public IParameterContentModel ControlConfigurationContent
        {
            get
            {
                // Read on each get, so after a ControlConfigurationContent notice the view
                // receives the coordinator's current list.
                var models = _coordinator.ControlConfigurationModels;
                return _parameterContentModelFactory.Build(models,
                    SharedResources.MotorSetupViewMotorControlConfigurationTitle, "",
                    new ContextHelpModel { ContextHelpId = "motor-configuration" });
            }
        }

        /// <summary>
        /// gets the thermal protection content
        /// </summary>
        public IIoParameterContentModel ThermalProtectionIoContent
        {
            get
            {
                // Read from the thermal coordinator, whose ThermalProtectionIoModels notice makes
                // the handler re-raise this property.
                var models = _thermalCoordinator.ThermalProtectionIoModels;
                return _ioParameterContentModelFactory.Build(models, "", "",
                    new ContextHelpModel { ContextHelpId = "volumeAndFlow_FlowMeterInput" });
            }
        }

        /// <summary>
        /// Gets the thermal protection question model.
        /// </summary>
        public IMultipleChoiceQuestionModel ThermalProtectionQuestion
        {
            get
            {
                // Uses the repository's yes/no items; the title and the question carry separate
                // help IDs.
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.MotorSetup_ThermalProtection_Title,
                    Description = Resources.MotorSetup_ThermalProtection_Description,
                    Question = Resources.MotorSetup_ThermalProtection_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel() { ContextHelpId = "motor-ThermalProtection" },
                    QuestionContextHelp = new ContextHelpModel() { ContextHelpId = "motor-ThermalProtectionQuestion" }
                };
            }
        }

        /// <summary>
        /// Gets the nameplate parameters.
        /// </summary>
        public IParameterContentModel NameplateParametersContent
        {
            get
            {
                // Nameplate models come from the motor setup coordinator; the handler below raises
                // no notice for this property.
                var models = _coordinator.NameplateModels;
                return _parameterContentModelFactory.Build(models,
                    SharedResources.MotorPageView_Nameplate_Title, "",
                    new ContextHelpModel { ContextHelpId = "motor-nameplate" });
            }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Maps two property names of the thermal coordinator onto this service's content
        /// properties: ControlConfigurationModels becomes ControlConfigurationContent, and
        /// ThermalProtectionIoModels becomes ThermalProtectionIoContent. Any other name, including
        /// null, matches neither check and raises nothing. An event carries one name, so at most
        /// one notice is raised per call.
        /// </summary>
        private void ThermalCoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs PropertyChangedEventArgs)
        {
            // Invokes relevant Motors setup page data to update for all the motor setup parameters.
            if (Equals(PropertyChangedEventArgs.PropertyName, "ControlConfigurationModels"))
            {
                RaisePropertyChanged("ControlConfigurationContent" );
            }

            if (Equals(PropertyChangedEventArgs.PropertyName, "ThermalProtectionIoModels"))
            {
                RaisePropertyChanged("ThermalProtectionIoContent");
            }
        }

        #endregion
    }
}
