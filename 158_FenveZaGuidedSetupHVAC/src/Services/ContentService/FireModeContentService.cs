/*
 * Supplies the fire mode page content: a title block, a yes/no question, and two parameter blocks
 * built from the coordinator's models. One block goes through the ordinary parameter factory and
 * the other through the I/O parameter factory. Each getter builds its model when it is read, from
 * the current coordinator or repository data. The title block, the question and the question's
 * title all point to the same help id.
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
    public class FireModeContentService : ContentServiceBase, IFireModeContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IContentRepository _contentRepository;
        private readonly IFireModeCoordinator _coordinator;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;

        public FireModeContentService(IParameterContentModelFactory parameterContentModelFactory,
            IContentRepository contentRepository, IFireModeCoordinator coordinator,
            IIoParameterContentModelFactory ioParameterContentModelFactory)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;
            _coordinator = coordinator;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
        }

        public IParameterContentModel TitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.FireMode_Title,
                    Resources.FireMode_Description, new ContextHelpModel
                    {
                        ContextHelpId = "tab-FireMode"
                    });
            }
        }

        public IMultipleChoiceQuestionModel FireModeQuestion
        {
            get
            {
                // Only the question text, the answer items and the help ids are set. The title and
                // description are left unset, unlike the BACnet question.
                return new MultipleChoiceQuestionModel
                {
                    Question = Resources.FireMode_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel
                    {
                        ContextHelpId = "tab-FireMode"
                    },
                    QuestionContextHelp = new ContextHelpModel
                    {
                        ContextHelpId = "tab-FireMode"
                    }
                };
            }
        }

        public IParameterContentModel FireModeContent
        {
            get
            {
                var models = _coordinator.FireModeModels;

                // The block has no text or help of its own and carries just the coordinator's fire
                // mode parameter models.
                return _parameterContentModelFactory.Build(models, string.Empty, string.Empty, null);
            }
        }

        public IIoParameterContentModel FireModeIoContent
        {
            get
            {
                // The I/O models go through a separate factory, which yields an
                // IIoParameterContentModel instead of an IParameterContentModel.
                var models = _coordinator.FireModeIoModels;

                return _ioParameterContentModelFactory.Build(models, string.Empty, string.Empty, null);
            }
        }
    }
}
