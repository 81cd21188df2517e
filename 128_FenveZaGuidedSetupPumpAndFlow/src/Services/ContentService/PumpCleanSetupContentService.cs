using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;

using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.Parameters;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    /// <summary>
    /// The PumpClean Setup Content Service.
    /// </summary>
    public sealed class PumpCleanSetupContentService : ContentServiceBase, IPumpCleanSetupContentService
    {
        /// <summary>
        /// The Content Repository.
        /// </summary>
        private readonly IContentRepository _contentRepository;

        /// <summary>
        /// The PumpClean Setup Coordinator.
        /// </summary>
        private readonly IPumpCleanSetupCoordinator _coordinator;

        /// <summary>
        /// The IO Parameter Content Model Factory.
        /// </summary>
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;

        /// <summary>
        /// The Parameter Content Model Factory.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="PumpCleanSetupContentService"/> class.
        /// </summary>
        /// <param name="contentRepository">The Content Repository.</param>
        /// <param name="coordinator">The PumpClean Setup Coordinator.</param>
        /// <param name="ioParameterContentModelFactory">The IO Parameter Content Model Factory.</param>
        /// <param name="parameterContentModelFactory">The Parameter Content Model Factory.</param>
        public PumpCleanSetupContentService(
            IContentRepository contentRepository,
            IPumpCleanSetupCoordinator coordinator,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IParameterContentModelFactory parameterContentModelFactory)
        {
            // Fields are assigned before subscribing, so the handler can run as soon as the
            // coordinator raises an event.
            _contentRepository = contentRepository;
            _coordinator = coordinator;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _parameterContentModelFactory = parameterContentModelFactory;

            // The coordinator holds a reference to this service through this handler for as long
            // as it lives.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Gets the <see cref="IMultipleChoiceQuestionModel"/>.
        /// </summary>
        public IMultipleChoiceQuestionModel PumpCleaningRequiredQuestion =>
            new MultipleChoiceQuestionModel
            {
                Title = Resources.PumpCleaning_Title,
                Description = Resources.PumpCleaning_Description,
                Question = Resources.PumpCleaning_Required_Question,
                Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                TitleContextHelp = new ContextHelpModel
                {
                    ContextHelpId = "tab-PumpClean"
                },
                QuestionContextHelp = new ContextHelpModel
                {
                    ContextHelpId = "pumpCleaning_CleaningRequiredQuestion"
                }
            };

        /// <summary>
        /// Gets the IMultipleChoiceQuestionModel.
        /// </summary>
        public IMultipleChoiceQuestionModel CanThePumpRunBackwardsQuestion =>
            new MultipleChoiceQuestionModel
            {
                Title = string.Empty,
                Description = string.Empty,
                Question = Resources.PumpCleaning_BackwardsOk_Question,
                Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                QuestionContextHelp = new ContextHelpModel
                {
                    ContextHelpId = "pumpCleaning_PumpRunsBackwardsOk"
                }
            };

        /// <summary>
        /// Gets the <see cref="IIoParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IIoParameterContentModel ManualCleanIoContent
        {
            get
            {
                // Built by the IO factory rather than the parameter factory, so the result is an
                // IIoParameterContentModel for input selection.
                var models = _coordinator.ManualCleanIoModels;
                return _ioParameterContentModelFactory.Build(
                    models,
                    Resources.PumpCleaning_ManualClean_Title,
                    Resources.PumpCleaning_ManualClean_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "pumpCleaning_ManualCleanInput"
                    });
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel AutoCleaningModeContent
        {
            // A fresh model is built on each get, so the overrides below are applied again to
            // every new instance and never carried over from an earlier one.
            get
            {
                var models = _coordinator.AutoCleaningModeModels;
                var parameterContentModel = _parameterContentModelFactory.Build(
                    models,
                    Resources.PumpCleaning_AutomatedCleaning_Title,
                    Resources.PumpCleaning_AutomatedCleaning_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "pumpCleaning_AutomatedCleaningModeSelection"
                    });

                // The Auto Pump Cleaning parameter is shown as a yes/no choice.
                foreach (var parameter in parameterContentModel.Parameters)
                {
                    // The parameter is forced to an unsigned type so its value can be matched
                    // against the keys of the yes/no pairs set on the next line.
                    parameter.OverrideType(ParameterType.Unsigned);
                    // ToList takes a separate list for each parameter, so the caption list is not
                    // the repository's own sequence object.
                    parameter.OverrideMnemonicCaptionList(_contentRepository.YesNoQuestionsKeyValuePairs.ToList());
                }

                // If the coordinator supplies no models, the loop does nothing and the model is
                // returned without overrides.
                return parameterContentModel;
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel PumpCleaningConfigurationContent
        {
            get
            {
                // Changes to this list are forwarded by the handler, so the section is rebuilt
                // when the configuration models change.
                var models = _coordinator.PumpCleaningConfigurationModels;
                return _parameterContentModelFactory.Build(
                    models,
                    Resources.PumpCleaning_SetupConfiguration_Title,
                    Resources.PumpCleaning_SetupConfiguration_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "pumpCleaning_PumpCleaningConfiguration"
                    });
            }
        }

        /// <summary>
        /// Gets the <see cref="IImageContentModel"/> for the content shown in the UI.
        /// </summary>
        public IImageContentModel CleaningProfileImageContent =>
            new ImageContentModel
            {
                Title = Resources.PumpCleaning_SetupProfile_Title,
                ImageDiagram = new BitmapImage(
                    PackUriHelper.CreateAssemblyRelativeUri(
                        "/Assets/PumpCleaningPhaseDiagram.png")),
                Description = Resources.PumpCleaning_SetupProfile_Description,
                HelpId = "pumpCleaning_PumpCleaningProfile"
            };

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel CleaningPhaseOneContent
        {
            get
            {
                // The three phase groups have no titles and sit under the cleaning profile image,
                // which carries the heading and help for them.
                var models = _coordinator.CleaningPhaseOneModels;
                return _parameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel CleaningPhaseTwoContent
        {
            get
            {
                // No handler entry covers this list, so a change here is not pushed to the UI by
                // this service.
                var models = _coordinator.CleaningPhaseTwoModels;
                return _parameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel CleaningPhaseThreeContent
        {
            get
            {
                // Same as the other phases: empty title and description, and no change
                // notification.
                var models = _coordinator.CleaningPhaseThreeModels;
                return _parameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel MonitoringContent
        {
            get
            {
                // Monitoring models are read only on access; the handler does not forward changes
                // to them.
                var models = _coordinator.MonitoringModels;
                return _parameterContentModelFactory.Build(
                    models,
                    Resources.PumpCleaning_SetupMonitoring_Title,
                    Resources.PumpCleaning_SetupMonitoring_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "pumpCleaning_PumpCleaningMonitoring"
                    });
            }
        }

        /// <summary>
        /// Coordinator property changed event handler.
        /// </summary>
        /// <param name="sender">The sender. Not used.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each check is independent rather than else-if, but one event carries one name, so at
            // most one branch runs per event.
            if (Equals(e.PropertyName, nameof(IPumpCleanSetupCoordinator.ManualCleanIoModels)))
            {
                // Maps the coordinator's list name to the content property that the view binds to.
                RaisePropertyChanged(nameof(ManualCleanIoContent));
            }

            if (Equals(e.PropertyName, nameof(IPumpCleanSetupCoordinator.PumpCleaningConfigurationModels)))
            {
                // AutoCleaningModeModels, the phase lists and MonitoringModels have no entry here,
                // so their content is not refreshed on change.
                RaisePropertyChanged(nameof(PumpCleaningConfigurationContent));
            }
        }
    }
}
