/*
 * Provides the content for the PID thresholds page: a title, a high threshold block with its trip
 * question, a low threshold question and block, a high trip threshold block, and a PID feedback
 * high sleep enable block. Each parameter block is rebuilt on every read from the matching model
 * group on the coordinator, and the questions draw their answers from the repository's yes/no
 * pairs. When the coordinator reports that "LowThresholdModels" changed, the service raises a
 * change for "LowThresholdContent" so bound views read it again; no other coordinator change is
 * relayed.
 */
using System.ComponentModel;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Repositories;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public sealed class PidThresholdsContentService : ContentServiceBase, IPidThresholdsContentService
    {
        private readonly IPidThresholdsCoordinator _coordinator;
        private readonly Factories.IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IContentRepository _contentRepository;

        public PidThresholdsContentService(IPidThresholdsCoordinator coordinator,
            Factories.IParameterContentModelFactory parameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;
            // Subscribing here keeps LowThresholdContent in step with the coordinator for as long
            // as both objects are alive.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        #region Event Handlers

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is matched by value; a null or empty name from the coordinator does not
            // match, so no notification is raised for it.
            if (Equals(e.PropertyName, "LowThresholdModels"))
            {
                RaisePropertyChanged("LowThresholdContent");
            }
        }

        #endregion Event Handlers

        public IParameterContentModel TitleContent
        {
            get
            {
                return
                    _parameterContentModelFactory.Build(Properties.Resources.PidThresholds_Title,
                        Properties.Resources.PidThresholds_Description,
                        new ContextHelpModel
                        {
                            ContextHelpId = "tab-PidThresholds"
                        });
            }
        }

        public IParameterContentModel HighThresholdContent
        {
            get
            {
                var parameterModels = _coordinator.HighThresholdModels;
                // Unlike the other parameter blocks, this one carries its own title, description
                // and help id, so it heads the high threshold section.
                return _parameterContentModelFactory.Build(parameterModels,
                    Properties.Resources.PidThresholds_HighThreshold_Title,
                    Properties.Resources.PidThresholds_HighThreshold_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "pidThresholds_highThreshold"
                    });
            }
        }

        public IMultipleChoiceQuestionModel HighTripQuestion
        {
            get
            {
                // Title and Description are set to empty strings so the question shows no heading
                // of its own and sits under the high threshold block above it.
                return new MultipleChoiceQuestionModel
                {
                    Title = string.Empty,
                    Description = string.Empty,
                    Question = Properties.Resources.PidThresholdsHighTripQuestion,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidThresholds_highTripQuestion" }
                };
            }
        }

        public IMultipleChoiceQuestionModel LowThresholdQuestion
        {
            get
            {
                // This question carries the heading for the low threshold setup, so the
                // LowThresholdContent block that follows has an empty title and description.
                return new MultipleChoiceQuestionModel
                {
                    Title = Properties.Resources.PidThresholds_LowSetup_Title,
                    Description = Properties.Resources.PidThresholds_LowSetup_Description,
                    Question = Properties.Resources.PidThresholdsLowTripQuestion,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidThresholds_lowThreshold" }
                };
            }
        }

        public IParameterContentModel HighTripThresholdContent
        {
            get
            {
                var parameterModels = _coordinator.HighTripThresholdModels;
                // Empty strings and null help go to the same Build overload as
                // HighThresholdContent, so these models are shown with no heading or help of their
                // own.
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        public IParameterContentModel LowThresholdContent
        {
            get
            {
                // The coordinator's current low threshold models are read each time, which is why
                // the change notification for LowThresholdModels is enough to refresh this block.
                var parameterModels = _coordinator.LowThresholdModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        public IParameterContentModel PIDFeedbackHighSleepEnableContent
        {
            get
            {
                // Built in the same way as the other blocks without a heading; no coordinator
                // change is relayed for this property, so it is read again only when a view asks
                // for it.
                var parameterModels = _coordinator.PIDFeedbackHighSleepEnableModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }
    }
}
