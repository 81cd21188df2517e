using System.Collections.Generic;
using System.Linq;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    /// <summary>
    /// Builds the dry-well page's content from the coordinator's parameter models and the
    /// resource texts; every property builds a new model on each read.
    /// </summary>
    public sealed class DryWellContentService : ContentServiceBase, IDryWellContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IDryWellCoordinator _coordinator;
        private readonly IContentRepository _contentRepository;
        private readonly string _helpContextPrefix = "tab-DryWell";

        public DryWellContentService(IDryWellCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(
            Resources.DryWellMainTitle, Resources.DryWellMainDescription, Help());

        public IParameterContentModel DryWellModeSetupContent => Build(_coordinator.DryWellModeSetupContentModels);

        public IParameterContentModel DryWellLoadDetectionContent => Build(_coordinator.DryWellLoadDetectionContentModels);

        public IMultipleChoiceQuestionModel DryWellLoadDetectionRequiredQuestion => Question(Resources.DryWellQuestion);

        /// <summary>
        /// The code names no diagram for load detection, so none is shown.
        /// </summary>
        public IImageContentModel DryWellLoadDetectionImageContent => null;

        public IIoParameterContentModel DryWellSwitchIoDetectionContent
        {
            get
            {
                var ioModels = _coordinator.DryWellSwitchIoDetectionContentModels.ToList();
                ContextHelpHelper.SetContextHelpPrefix(ioModels, _helpContextPrefix);
                return _ioParameterContentModelFactory.Build(ioModels, string.Empty, string.Empty, Help());
            }
        }

        public IMultipleChoiceQuestionModel DryWellSwitchDetectionRequiredQuestion => Question(Resources.DryWellIoQuestion);

        public IParameterContentModel DryWellDelaySetupContent => Build(_coordinator.DryWellDelaySetupContentModels);

        public IParameterContentModel MonitoringTitleContent => _parameterContentModelFactory.Build(Resources.MonitoringTitle, null, Help());

        public IParameterContentModel MonitoringNotRequiredContent => _parameterContentModelFactory.Build(null, Resources.MonitoringNotRequiredMessage, Help());

        public IParameterContentModel DryWellMonitoringContent => _parameterContentModelFactory.Build(
            _coordinator.DryWellMonitoringContentModels, null, Resources.MonitoringDescription, Help());

        public IParameterContentModel DryWellMonitoringBitsContent => _parameterContentModelFactory.Build(
            _coordinator.DryWellMonitoringBitsContentModels, null, Resources.MonitoringDescription, Help());

        private IParameterContentModel Build(IEnumerable<IParameterModel> models)
        {
            var parameterModels = models.ToList();
            ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
            return _parameterContentModelFactory.Build(parameterModels, string.Empty, string.Empty, Help());
        }

        private IMultipleChoiceQuestionModel Question(string question) => new MultipleChoiceQuestionModel
        {
            Title = string.Empty,
            Description = string.Empty,
            Question = question,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            TitleContextHelp = Help(),
            QuestionContextHelp = Help()
        };

        private ContextHelpModel Help() => new ContextHelpModel { ContextHelpId = _helpContextPrefix };
    }
}
