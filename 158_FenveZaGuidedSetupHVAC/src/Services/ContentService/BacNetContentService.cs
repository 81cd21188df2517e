/*
 * Builds the content models for the BACnet setup pages: titles, descriptions, context-help ids and
 * the parameter lists that the coordinator supplies. Each getter calls the factory or creates a
 * model on every read, so nothing is held between reads. Parameter lists are taken from the
 * coordinator at that moment. The yes/no answer items come from the content repository.
 */
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService
{
    public class BacNetContentService : ContentServiceBase, IBacNetContentService
    {
        private readonly IBacNetSetupCoordinator _coordinator;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IContentRepository _contentRepository;

        public BacNetContentService(IBacNetSetupCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        /// <summary>
        /// Holds only a title and a description. It uses the factory overload that takes no
        /// parameter models.
        /// </summary>
        public IParameterContentModel SetupNotApplicableContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.BACnetSetup_Title,
                    Resources.BACnetSetup_NotApplicable_Description, new ContextHelpModel
                    {
                        ContextHelpId = "tab-Bacnet"
                    });
            }
        }

        public IParameterContentModel BacNetCommunicationsProtocolContent
        {
            get
            {
                // The coordinator's models are read on each get, so any change there shows up the
                // next time this property is read.
                var models = _coordinator.BacNetCommunicationsProtocolModels;

                return _parameterContentModelFactory.Build(models,
                    Resources.BACnetSetup_CommsProtocol_Title, Resources.BACnetSetup_CommsProtocol_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "bacnet-ProtocolSetup"
                    });
            }
        }

        public IMultipleChoiceQuestionModel UserBacNetParametersQuestion
        {
            get
            {
                // A new question model is created on every read. The title and the question share
                // one help id, so both open the same help topic.
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.BACnetSetup_UserBacNetParameters_Title,
                    Description = Resources.BACnetSetup_UserBacNetParameters_Description,
                    Question = Resources.BACnetSetup_UserBacNetParameters_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel
                    {
                        ContextHelpId = "bacnet-UserParameters"
                    },
                    QuestionContextHelp = new ContextHelpModel
                    {
                        ContextHelpId = "bacnet-UserParameters"
                    }
                };
            }
        }

        public IParameterContentModel BacNetUserParametersContent
        {
            get
            {
                var models = _coordinator.BacNetUserParameterModels;

                // The title and description are empty and the help model is null, so the block
                // carries only the coordinator's user parameter models.
                return _parameterContentModelFactory.Build(models, string.Empty, string.Empty, null);
            }
        }
    }
}
