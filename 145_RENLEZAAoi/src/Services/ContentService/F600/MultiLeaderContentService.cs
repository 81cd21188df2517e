/*
 * Supplies the multi-leader setup page with its content: a title with an illustration, and
 * parameter sections for pump node ID, IP configuration, sequencing and pump communications loss,
 * plus a yes/no question about IP configuration. Each parameter section takes its parameter models
 * from the setup coordinator when the property is read. It passes them, with resource strings and
 * a context help ID, to the parameter content factory. Nothing is cached: every property get
 * builds a new model, so each read reflects the coordinator's current models.
 */
#region Namespaces

using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.ContextHelp;

#endregion

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public sealed class MultiLeaderContentService : IMultiLeaderContentService
    {
        #region Fields

        /// <summary>
        /// Source of the parameter models for every parameter section; it is read on each property
        /// access, not in the constructor.
        /// </summary>
        private readonly IMultiLeaderSetupCoordinator _coordinator;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Supplies the yes/no answer items for the IP configuration question.
        /// </summary>
        private readonly IContentRepository _contentRepository;
        #endregion Fields

        #region Constructors

        public MultiLeaderContentService(IMultiLeaderSetupCoordinator coordinator, IParameterContentModelFactory parameterContentModelFactory, IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Each read builds a new image model, including a new BitmapImage loaded from the
        /// assembly-relative illustration path. The help ID goes on HelpId here rather than in a
        /// ContextHelpModel.
        /// </summary>
        public IImageContentModel TitleContent
        {
            get
            {
                return new ImageContentModel
                {
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/MultiLeaderSetupIllustration.png")),
                    Title = Resources.MultiLeader_Title,
                    Description = Resources.MultiLeader_Description,
                    HelpId = "tab-MultiLeader"
                };
            }
        }

        public IParameterContentModel PumpNodeIdContent
        {
            get
            {
                var pumpNodeIdModels = _coordinator.PumpNodeIdModels;
                return _parameterContentModelFactory.Build(pumpNodeIdModels,
                     Resources.MultiLeader_Node_Title,
                    Resources.MultiLeader_Node_Description,
                    new ContextHelpModel() { ContextHelpId = "multileader_PumpNodeId" }
                    );
            }
        }

        /// <summary>
        /// Only Question, Items and the question help are set. The answer items come from the
        /// repository's shared yes/no list, the same list the no-flow and motor setup questions
        /// use.
        /// </summary>
        public IMultipleChoiceQuestionModel IpConfigurationQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Question = Resources.MultiLeader_IpConfiguration_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel(){ContextHelpId = "multileader_dhcpQuestion"}
                };
            }
        }

        public IParameterContentModel IpConfigurationContent
        {
            get
            {
                var ipConfigurationModels = _coordinator.IpConfigurationModels;
                // The title is an empty string, so this section carries only a description and its
                // help ID.
                return _parameterContentModelFactory.Build(ipConfigurationModels,
                       string.Empty,
                     Resources.MultiLeader_IpConfiguration_Description,
                    new ContextHelpModel() { ContextHelpId = "multileader_IpConfiguration" }
                    );
            }
        }

        public IParameterContentModel SequencingContent
        {
            get
            {
                var sequencingModels = _coordinator.SequencingModels;
                return _parameterContentModelFactory.Build(sequencingModels,
                    Resources.MultiLeader_Sequencing_Title,
                    Resources.MultiLeader_Sequencing_Description,
                    new ContextHelpModel() { ContextHelpId = "multileader_Sequencing" }
                );
            }
        }

        public IParameterContentModel PumpCommunicationsLossContent
        {
            get        
            {
                var pumpCommunicationLossModels = _coordinator.PumpCommunicationLossModels;
                // Follows the same pattern as the other sections: the coordinator's current loss
                // models, with the comms loss title and description.
                return _parameterContentModelFactory.Build(pumpCommunicationLossModels,
                    Resources.MultiLeader_CommsLoss_Title,
                    Resources.MultiLeader_CommsLoss_Description,
                    new ContextHelpModel() { ContextHelpId = "multileader_PumpCommunicationsNetworkLoss" }
                    );
            }
        }

        #endregion Properties
    }
}
