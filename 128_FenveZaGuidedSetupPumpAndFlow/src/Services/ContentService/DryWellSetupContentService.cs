/*
 * Supplies the dry well page's content models, building each on read from resource text,
 * context-help ids and the dry well coordinator's model list. The required question offers the
 * repository's yes/no pairs. The constructor subscribes to the coordinator so that a DryWellModels
 * change is raised as a change of DryWellContent, which makes the page build that content again.
 */
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Repositories;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    /// <summary>
    /// Dry well page contents; a change of the coordinator's dry well models is passed on as a change
    /// of DryWellContent.
    /// </summary>
    public sealed class DryWellSetupContentService : ContentServiceBase, IDryWellSetupContentService
    {
        private readonly IDryWellSetupCoordinator _coordinator;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IContentRepository _contentRepository;

        public DryWellSetupContentService(IDryWellSetupCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// The title is built from text only, with no image and no description, using the factory
        /// overload that takes no model list.
        /// </summary>
        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(Resources.DryWellSetupTitle, string.Empty,
            new ContextHelpModel { ContextHelpId = "tab-DryWell" });

        public IMultipleChoiceQuestionModel DryWellRequiredQuestion => new MultipleChoiceQuestionModel
        {
            Title = Resources.DryWell_Title,
            Description = Resources.DryWell_Description,
            Question = Resources.DryWell_Question,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            TitleContextHelp = new ContextHelpModel { ContextHelpId = "dryWell_DryWell" },
            QuestionContextHelp = new ContextHelpModel { ContextHelpId = "dryWell_DryWellQuestion" }
        };

        /// <summary>
        /// Uses the same help id as the question's title help, so the parameter list and the
        /// question point to one help topic.
        /// </summary>
        public IParameterContentModel DryWellContent => _parameterContentModelFactory.Build(_coordinator.DryWellModels,
            string.Empty, string.Empty, new ContextHelpModel { ContextHelpId = "dryWell_DryWell" });

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this exact name is passed on, and the change is re-raised under the content
            // property's name rather than the coordinator's.
            if (Equals(e.PropertyName, nameof(IDryWellSetupCoordinator.DryWellModels)))
            {
                RaisePropertyChanged(nameof(DryWellContent));
            }
        }
    }
}
