/*
 * Builds the display content for the power supply tab of a guided setup. Most getters read one
 * section's parameter or I/O models from the coordinator and pass them, with resource text and a
 * context help model, to one of two factories. The I/O getters first copy the coordinator's models
 * into a list and hand that list, with the tab prefix, to ContextHelpHelper before building.
 * Nothing is cached: every property read calls the coordinator and a factory again and returns a
 * new object.
 */
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Coordinators;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    using Properties;
    using System.Collections.Generic;
    using System.Linq;
    using Shared.ContextHelp;
    using Shared.Models.Io;
    using ContextHelp = Shared.ContextHelp;
    using SDK.Extensions.Controls.GuidedSetup.Models;

    /// <summary>
    /// The only state is the four injected dependencies and the help prefix, none reassigned after
    /// construction, so a getter's result depends only on what the coordinator, repository and
    /// resources return at the time of the read.
    /// </summary>
    public sealed class PowerSupplyContentService : ContentServiceBase, IPowerSupplyContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        /// <summary>
        /// Source of the parameter and I/O models for every section getter except the title,
        /// monitoring title and not-required messages; it is queried on each read, so content
        /// follows the coordinator's current state.
        /// </summary>
        private readonly IPowerSupplyCoordinator _coordinator;
        /// <summary>
        /// Used only to supply the yes/no answer items of the DC irradiation sensor question.
        /// </summary>
        private readonly IContentRepository _contentRepository;

        /// <summary>
        /// Serves two roles: the help id of the tab title itself, and the prefix given to each I/O
        /// section and its models.
        /// </summary>
        private readonly string _helpContextPrefix = "tab-PowerSupply";

        /// <summary>
        /// The arguments are stored without checks, so a missing dependency shows up only when a
        /// getter that uses it runs.
        /// </summary>
        public PowerSupplyContentService(IPowerSupplyCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory, 
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        public IParameterContentModel TitleContent
        {
            get
            {
                // This overload gets no parameter models, only text and help, and uses the bare
                // tab prefix as its help id rather than a "PowerSupply-" id like the sections.
                return _parameterContentModelFactory.Build(
                    Resources.PowerSupplyMainTitle, 
                    Resources.PowerSupplyMainDescription, 
                    new ContextHelp.ContextHelpModel {ContextHelpId = _helpContextPrefix});
            }
        }

        public IParameterContentModel DCPVSupplySetupContent
        {
            get
            {
                // The coordinator's sequence is passed on unchanged, not copied, because nothing
                // here alters its items; whatever enumeration it has happens inside the factory.
                IEnumerable<IParameterModel> models = _coordinator.DCPVSupplySetupContentModels;
                
                return _parameterContentModelFactory.Build(
                    models, 
                    Resources.DCPVPowerSupplySetupTitle,
                    Resources.DCPVPowerSupplySetupDescription,
                    new ContextHelp.ContextHelpModel {ContextHelpId = "PowerSupply-DCPhotovoltaicPowerSupplySetup"});
            }
        }

        public IParameterContentModel LowIrradiationDetectionContent
        {
            get
            {
                IEnumerable<IParameterModel> models = _coordinator.LowIrradiationDetectionContentModels;

                return _parameterContentModelFactory.Build(models,
                                                           Resources.LowIrradiationDetectionTitle,
                                                           Resources.LowIrradiationDetectionDescription,
                                                           new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-LowIrradiation" });
            }
        }

        public IIoParameterContentModel DCPreChargeIOContent
        {
            get
            {
                // ToList enumerates the coordinator's sequence once, so the helper and the factory
                // work on the same item instances; with a lazily built sequence, anything the
                // helper set would otherwise sit on objects the factory never sees.
                List<IIoParameterModel> ioConent = _coordinator.DCPreChargeIOContentModels.ToList();
                // The prefix is applied to the individual I/O models here and again to the
                // section's help model below, so both levels carry the same tab prefix.
                ContextHelpHelper.SetContextHelpPrefix(ioConent, _helpContextPrefix);

                return _ioParameterContentModelFactory.Build(ioConent,
                                                            Resources.DCPreChargeTitle,
                                                            Resources.DCPreChargeDescription,
                                                            new ContextHelp.ContextHelpModel()
                                                                {
                                                                    ContextHelpId = "PowerSupply-DCPreCharge",
                                                                    ContextHelpPrefix = _helpContextPrefix,
                                                                });

            }
        }

        public IIoParameterContentModel ACPowerSupplyIOContent
        {
            get
            {
                // Same copy, prefix and build steps as the DC pre-charge section, with AC text and
                // help id.
                List<IIoParameterModel> ioConent = _coordinator.ACPowerSupplyIOContentModels.ToList();
                ContextHelpHelper.SetContextHelpPrefix(ioConent, _helpContextPrefix);

                return _ioParameterContentModelFactory.Build(ioConent,
                                                             Resources.ACPowerSupplySetupTitle,
                                                             Resources.ACPowerSupplySetupDescription,
                                                             new ContextHelp.ContextHelpModel()
                                                                {
                                                                    ContextHelpId = "PowerSupply-ACPowerSupplySetup",
                                                                    ContextHelpPrefix = _helpContextPrefix,
                                                                });

            }
        }

        public IParameterContentModel IrradiationSensorControlModeContent
        {
            get
            {
                IEnumerable<IParameterModel> models = _coordinator.IrradiationSensorControlModeContentModels;

                return _parameterContentModelFactory.Build(models,
                                                           Resources.IrradiationSensorControlTitle,
                                                           Resources.IrradiationSensorControlDescription,
                                                           new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-IrradiationSensorControl" });
            }
        }

        public IParameterContentModel IrradiationSensorControlModeDcContent
        {
            get
            {
                // The DC variant shares its help id with the non-DC control mode section but
                // passes empty strings instead of a title and description.
                IEnumerable<IParameterModel> models = _coordinator.IrradiationSensorControlModeDcContentModels;

                return _parameterContentModelFactory.Build(models,
                                                           string.Empty,
                                                           string.Empty,
                                                           new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-IrradiationSensorControl" });
            }
        }

        public IParameterContentModel IrradiationSensorControlContent
        {
            get
            {
                IEnumerable<IParameterModel> models = _coordinator.IrradiationSensorControlContentModels;

                // The named argument skips title and description, leaving them to the factory
                // signature's defaults, so only the models and help id are set.
                return _parameterContentModelFactory.Build(models,
                                                           contextHelp: new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-IrradiationSensorControl" });
            }
        }

        public SDK.Extensions.Controls.GuidedSetup.Models.IMultipleChoiceQuestionModel IrradiationSensorControlDcQuestion
        {
            get
            {
                // Built directly rather than through a factory; title and question both point at
                // the same help id as the other irradiation sensor sections.
                return new MultipleChoiceQuestionModel()
                {
                    Title = Resources.IrradiationSensorControlTitle,
                    Description = Resources.IrradiationSensorControlDescriptionDC,
                    Question = Resources.IrradiationSensorControlDescriptionDCQuestion,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-IrradiationSensorControl" },
                    QuestionContextHelp = new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-IrradiationSensorControl" },
                };
            }
        }

        public IIoParameterContentModel IrradiationSensorAnaInContent
        {
            get
            {
                // Same copy-then-prefix steps as the other I/O sections, so helper and factory see
                // one list.
                List<IIoParameterModel> models = _coordinator.IrradiationSensorAnaInContentModels.ToList();
                ContextHelpHelper.SetContextHelpPrefix(models, _helpContextPrefix);

                // Title and description are passed as null here, unlike the empty strings used for
                // the DC control mode section; which one a view treats as absent is up to the
                // factory.
                return _ioParameterContentModelFactory.Build(models,
                                                             null,
                                                             null,
                                                             new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-IrradiationSensorInput", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        public IIoParameterContentModel IrradiationSensorDigOutContent
        {
            get
            {
                List<IIoParameterModel> models = _coordinator.IrradiationSensorDigOutContentModels.ToList();
                ContextHelpHelper.SetContextHelpPrefix(models, _helpContextPrefix);

                // The help id for this digital output section names the AC supply output rather
                // than the irradiation sensor.
                return _ioParameterContentModelFactory.Build(models,
                                                             null,
                                                             null,
                                                             new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-ApplyACSupplyOutput", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        public IParameterContentModel MonitoringTitleContent
        {
            get
            {
                // Builds a title-only block with no models and no description, sharing the
                // monitoring help id with the other monitoring sections.
                return _parameterContentModelFactory.Build(Resources.MonitoringTitle,
                                                           contextHelp: new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-PowerSupplyMonitoring" });
            }
        }

        public IParameterContentModel MonitoringNotRequiredContent
        {
            get
            {
                // Description-only block; the named argument leaves the title to the factory's
                // default.
                return _parameterContentModelFactory.Build(description: Resources.MonitoringNotRequiredMessage,
                                                           contextHelp: new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-PowerSupplyMonitoring" });
            }
        }

        public IParameterContentModel PowerSupplyMonitoringContent
        {
            get
            {
               // The models get a description but no title, which is presumably supplied by the
               // monitoring title block above.
               IEnumerable<IParameterModel> models = _coordinator.PowerSupplyMonitoringContentModels;

               return _parameterContentModelFactory.Build(models,
                                                           description: Resources.MonitoringDescription,
                                                           contextHelp: new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-PowerSupplyMonitoring" });
            }
        }

        public IParameterContentModel PowerSupplyMonitoringBitsContent
        {
            get
            {
                IEnumerable<IParameterModel> models = _coordinator.PowerSupplyMonitoringBitsContentModels;

                // Unlike the plain monitoring section, this one carries both the monitoring title
                // and description with its bit models.
                return _parameterContentModelFactory.Build(models,
                                                           Resources.MonitoringTitle,
                                                           Resources.MonitoringDescription,
                                                           new ContextHelp.ContextHelpModel() { ContextHelpId = "PowerSupply-PowerSupplyMonitoring" });
            }
        }
    }
}
