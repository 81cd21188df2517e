/*
 * Supplies the pump-cleaning setup page with content models: fixed yes/no questions, an image
 * block, and parameter and I/O sections built from the coordinator's current model collections
 * through the two content factories. Each getter builds its result again on every read, so this
 * class caches nothing and the coordinator holds the data. The constructor hooks the coordinator's
 * PropertyChanged event. The handler then re-raises a change under this service's own property
 * name for the two sections whose source collections it watches, so bindings read and rebuild
 * them.
 */
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using FenveZa.Common.Utils;
using FenveZa.Parameters;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    /// <summary>
    /// Change notices go out through RaisePropertyChanged from the base class. Consumers should
    /// read a property again after a notice rather than keep a returned model, because each read
    /// runs the factory again.
    /// </summary>
    public sealed class PumpCleanSetupContentService : ContentServiceBase, IPumpCleanSetupContentService, INotifyPropertyChanged
    {
        private readonly IContentRepository _contentRepository;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Source of every parameter and I/O model collection read below, and the only event source
        /// this service listens to.
        /// </summary>
        private readonly IPumpCleanSetupCoordinator _coordinator;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;

        public PumpCleanSetupContentService(IContentRepository contentRepository, IPumpCleanSetupCoordinator coordinator, IIoParameterContentModelFactory ioParameterContentModelFactory, IParameterContentModelFactory parameterContentModelFactory)
        {
            _contentRepository = contentRepository;
            _coordinator = coordinator;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _parameterContentModelFactory = parameterContentModelFactory;

            // The subscription follows the field assignments because the handler dereferences
            // _coordinator as soon as an event arrives.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Maps a coordinator property name to the content property built from it. For example, a
        /// change to ManualCleanIoModels is announced as ManualCleanIoContent. Only these two pairs
        /// are forwarded, so the other sections refresh only when they are read again for some
        /// other reason.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both sides of the comparison come from StaticHelper.GetPropertyName over a lambda
            // rather than a string literal.
            if (Equals(e.PropertyName, StaticHelper.GetPropertyName(() => _coordinator.ManualCleanIoModels)))
            {
                RaisePropertyChanged(StaticHelper.GetPropertyName(() => ManualCleanIoContent));
            }

            if (Equals(e.PropertyName, StaticHelper.GetPropertyName(() => _coordinator.PumpCleaningConfigurationModels)))
            {
                RaisePropertyChanged(StaticHelper.GetPropertyName(() => PumpCleaningConfigurationContent));
            }
        }

        /// <summary>
        /// The only question here that also carries the tab-level help id "tab-PumpClean" next to
        /// its question help.
        /// </summary>
        public IMultipleChoiceQuestionModel PumpCleaningRequiredQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.PumpCleaning_Title,
                    Description = Resources.PumpCleaning_Description,
                    Question = Resources.PumpCleaning_Required_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "tab-PumpClean" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pumpCleaning_CleaningRequiredQuestion" },
                };
            }
        }

        /// <summary>
        /// Title and Description are empty strings, so only the question text and its help id carry
        /// content.
        /// </summary>
        public IMultipleChoiceQuestionModel CanThePumpRunBackwardsQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = string.Empty,
                    Description = string.Empty,
                    Question = Resources.PumpCleaning_BackwardsOk_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pumpCleaning_PumpRunsBackwardsOk" },
                };
            }
        }

        public IIoParameterContentModel ManualCleanIoContent
        {
            get
            {
                // Read on each access, so the collection the coordinator holds at that moment is
                // used.
                var ioModels = _coordinator.ManualCleanIoModels;

                var result = _ioParameterContentModelFactory.Build
                (
                ioModels,
                Resources.PumpCleaning_ManualClean_Title,
                Resources.PumpCleaning_ManualClean_Description,
                new ContextHelpModel { ContextHelpId = "pumpCleaning_ManualCleanInput" }
                );

                return result;
            }
        }

        public IParameterContentModel AutoCleaningModeContent
        {
            get
            {
                var models = _coordinator.AutoCleaningModeModels;

                var result = _parameterContentModelFactory.Build
                (
                models,
                Resources.PumpCleaning_AutomatedCleaning_Title,
                Resources.PumpCleaning_AutomatedCleaning_Description,
                new ContextHelpModel { ContextHelpId = "pumpCleaning_AutomatedCleaningModeSelection" }
                );

                // Each parameter from the factory is retyped to Enum and given the yes/no pairs as
                // its caption list. This offers the auto-cleaning settings as yes/no choices
                // whatever type the factory assigned. Because Build runs on every read, the
                // overrides are applied again to each new result.
                foreach (var asd in result.Parameters)
                {
                    asd.OverrideType(ParameterType.Enum);
                    // ToList turns the repository pairs into a list for the override. An empty
                    // repository leaves each parameter with an empty caption list.
                    asd.OverrideMnemonicCaptionList(_contentRepository.YesNoQuestionsKeyValuePairs.ToList());
                }

                return result;
            }
        }

        public IParameterContentModel PumpCleaningConfigurationContent
        {
            get
            {
                var models = _coordinator.PumpCleaningConfigurationModels;

                return _parameterContentModelFactory.Build
                (
                    models,
                    Resources.PumpCleanSetupConfigurationTitle,
                    Resources.PumpCleanSetupConfigurationDescription,
                    new ContextHelpModel { ContextHelpId = "pumpCleaning_PumpCleaningConfiguration" }
                );
            }
        }

        public IImageContentModel CleaningProfileImageContent
        {
            get
            {
                // Creates a new BitmapImage from the assembly-relative asset path on each read.
                // Help here is a plain HelpId string instead of a ContextHelpModel.
                return new ImageContentModel
                {
                    Title = Resources.PumpCleanSetupProfileTitle,
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PumpCleaningPhaseDiagram.png")),
                    Description = Resources.PumpCleanSetupProfileDescription,
                    HelpId = "pumpCleaning_PumpCleaningProfile",
                };
            }
        }

        /// <summary>
        /// The three phase sections pass a blank title and description and null help, so only their
        /// parameters carry content. None of them is forwarded by the change handler.
        /// </summary>
        public IParameterContentModel CleaningPhaseOneContent
        {
            get
            {
                var models = _coordinator.CleaningPhaseOneModels;

                var result = _parameterContentModelFactory.Build
                (
                    models,
                    "",
                    "",
                    null
                );

                return result;
            }
        }

        public IParameterContentModel CleaningPhaseTwoContent
        {
            get
            {
                var models = _coordinator.CleaningPhaseTwoModels;

                return _parameterContentModelFactory.Build
                (
                    models,
                    "",
                    "",
                    null
                );
            }
        }

        public IParameterContentModel CleaningPhaseThreeContent
        {
            get
            {
                var models = _coordinator.CleaningPhaseThreeModels;

                return _parameterContentModelFactory.Build
                (
                    models,
                    "",
                    "",
                    null
                );
            }
        }

        /// <summary>
        /// Like the phase sections, it is rebuilt only when read, because no coordinator change is
        /// forwarded for MonitoringModels.
        /// </summary>
        public IParameterContentModel MonitoringContent
        {
            get
            {
                var models = _coordinator.MonitoringModels;

                return _parameterContentModelFactory.Build
                (
                    models,
                    Resources.PumpCleanSetupMonitoringTitle,
                    Resources.PumpCleanSetupMonitoringDescription,
                    new ContextHelpModel { ContextHelpId = "pumpCleaning_PumpCleaningMonitoring" }
                );
            }
        }
    }
}
