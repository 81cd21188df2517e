/*
 * Supplies the cascade page's content models. Each property builds a new model on every read from
 * resource text, context-help ids and the cascade coordinator's model lists. Parameter lists go
 * through the parameter content factory and IO models through the IO factory. The constructor
 * subscribes to the coordinator, but only an AssistControlIoModels change is passed on. Any other
 * content is seen to change only when the page reads it again.
 */
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.Repositories;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    /// <summary>
    /// Cascade page contents, built from the cascade coordinator's models; a change of the assist
    /// control IO models is passed on as a change of AssistControlIoContent.
    /// </summary>
    public sealed class CascadeContentService : ContentServiceBase, ICascadeContentService
    {
        private readonly ICascadeSetupCoordinator _coordinator;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IContentRepository _contentRepository;

        public CascadeContentService(ICascadeSetupCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// A new BitmapImage is created on each read from an assembly-relative pack URI, so the
        /// page's illustration is loaded anew with every access.
        /// </summary>
        public IImageContentModel TitleContent => new ImageContentModel
        {
            ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/CascadeSetupIllustration.png")),
            Title = Resources.CascadeSetup_Title,
            Description = Resources.CascadeSetup_Description,
            HelpId = "tab-Cascade"
        };

        /// <summary>
        /// Built with empty title and description, unlike SequencingContent and
        /// StartsPerHourContent, which carry their own resource text.
        /// </summary>
        public IParameterContentModel AssistControlContent => _parameterContentModelFactory.Build(_coordinator.AssistControlModels,
            string.Empty, string.Empty, new ContextHelpModel { ContextHelpId = "cascade_AssistControl" });

        /// <summary>
        /// The answers run from 0 to the most soft starters the system can hold.
        /// </summary>
        public IMultipleChoiceQuestionModel AssistSoftStartersQuestion => new MultipleChoiceQuestionModel
        {
            Title = Resources.CascadeSetup_AssistControlIo_Title,
            Description = Resources.CascadeSetup_AssistControlIo_Description,
            Question = Resources.CascadeSetup_SoftStarters_Question,
            Items = _contentRepository.NumberKeyValuePairs(0, (int)_coordinator.MaximumNumberOfSoftStartersInThisSystem),
            TitleContextHelp = new ContextHelpModel { ContextHelpId = "cascade_AssistControlIo" },
            QuestionContextHelp = new ContextHelpModel { ContextHelpId = "cascade_SoftStartersQuestion" }
        };

        /// <summary>
        /// Shares the "cascade_AssistControlIo" help id with the soft-starter question's title
        /// help, so both lead to the same help topic.
        /// </summary>
        public IIoParameterContentModel AssistControlIoContent => _ioParameterContentModelFactory.Build(_coordinator.AssistControlIoModels,
            string.Empty, string.Empty, new ContextHelpModel { ContextHelpId = "cascade_AssistControlIo" });

        public IParameterContentModel SequencingContent => _parameterContentModelFactory.Build(_coordinator.SequencingModels,
            Resources.CascadeSetup_Sequencing_Title, Resources.CascadeSetup_Sequencing_Description, new ContextHelpModel { ContextHelpId = "cascade_Sequencing" });

        public IParameterContentModel StartsPerHourContent => _parameterContentModelFactory.Build(_coordinator.StartsPerHourModels,
            Resources.CascadeSetup_StartsPerHour_Title, Resources.CascadeSetup_StartsPerHour_Description, new ContextHelpModel { ContextHelpId = "cascade_StartsPerHour" });

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Compares the exact property name, so a change with an empty or null name is not
            // raised as an AssistControlIoContent change.
            if (Equals(e.PropertyName, nameof(ICascadeSetupCoordinator.AssistControlIoModels)))
            {
                RaisePropertyChanged(nameof(AssistControlIoContent));
            }
        }
    }
}
