/*
 * Supplies the start/stop setup page with content models: a header, yes/no questions for assist
 * sleep threshold and level switches, and parameter and I/O sections. The sections are built from
 * the coordinator's model collections through the parameter and I/O content factories. Every
 * getter assembles its result on each read, so the coordinator holds all the state. The
 * constructor subscribes to the coordinator's PropertyChanged. The handler re-announces changes
 * for four of its collections under the matching content property names, so bindings rebuild those
 * sections.
 */
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using FenveZa.Common.Utils;
using System.ComponentModel;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    /// <summary>
    /// Nothing returned is kept here, so bindings should read the properties again after each
    /// change notice.
    /// </summary>
    public sealed class StartStopSetupContentService : ContentServiceBase, IStartStopSetupContentService, INotifyPropertyChanged
    {
        private readonly IContentRepository _contentRepository;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Provides every model collection read below and is the only event source this service
        /// handles.
        /// </summary>
        private readonly IStartStopSetupCoordinator _coordinator;

        public StartStopSetupContentService(IStartStopSetupCoordinator coordinator, IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory, IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;

            // The subscription comes after all fields are assigned because the handler reads
            // _coordinator when an event arrives.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Forwards PipeFillingModels, PipeFillingIoModels, LevelSwitchesIoModels and
        /// OverCycleModels to their content properties. WakeAndSleepModels,
        /// AssistSleepThresholdModels and LevelSwitchesModels have no forwarding here, so those
        /// sections do not rebuild on coordinator changes alone.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each check is independent, and because the names differ, one event matches at most
            // one of them.
            if (Equals(e.PropertyName, StaticHelper.GetPropertyName(() => _coordinator.PipeFillingModels)))
            {
                RaisePropertyChanged(StaticHelper.GetPropertyName(() => PipeFillingContent));
            }

            if (Equals(e.PropertyName, StaticHelper.GetPropertyName(() => _coordinator.PipeFillingIoModels)))
            {
                RaisePropertyChanged(StaticHelper.GetPropertyName(() => PipeFillingIoContent));
            }

            if (Equals(e.PropertyName, StaticHelper.GetPropertyName(() => _coordinator.LevelSwitchesIoModels)))
            {
                RaisePropertyChanged(StaticHelper.GetPropertyName(() => LevelSwitchesIoContent));
            }

            if (Equals(e.PropertyName, StaticHelper.GetPropertyName(() => _coordinator.OverCycleModels)))
            {
                RaisePropertyChanged(StaticHelper.GetPropertyName(() => OverCycleContent));
            }
        }

        /// <summary>
        /// Uses the Build overload that takes no model collection. This gives a header block with
        /// only the start/stop title, description and the tab-level help id.
        /// </summary>
        public IParameterContentModel TitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build
                    (
                        Resources.StartStop_Title,
                        Resources.StartStop_Description,
                        new ContextHelpModel { ContextHelpId = "tab-StartStop" }
                    );
            }
        }

        public IParameterContentModel WakeAndSleepContent 
        {
            get
            {
                var models = _coordinator.WakeAndSleepModels;

                return _parameterContentModelFactory.Build
                (
                models,
                Resources.StartStop_WakeAndSleep_Title,
                Resources.StartStop_WakeAndSleep_Description,
                new ContextHelpModel { ContextHelpId = "startStop_WakeAndSleep" }
                );
            }
        }

        /// <summary>
        /// Title and Description are not set, so the model keeps whatever defaults it has. Only the
        /// question, its yes/no items and its help are given.
        /// </summary>
        public IMultipleChoiceQuestionModel AssistSleepThresholdQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Question = Resources.StartStop_AssistSleepThreshold_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "startStop_AssistSleepThresholdQuestion" },
                };
            }
        }

        /// <summary>
        /// A blank title and description with null help, so this section is just its parameters.
        /// </summary>
        public IParameterContentModel AssistSleepThresholdContent
        {
            get
            {
                var models = _coordinator.AssistSleepThresholdModels;

                return _parameterContentModelFactory.Build
                (
                models,
                "",
                "",
                null
                );
            }
        }

        public IParameterContentModel PipeFillingContent
        {
            get
            {
                var models = _coordinator.PipeFillingModels;

                return _parameterContentModelFactory.Build
                (
                models,
                Resources.StartStop_PipeFilling_Title,
                Resources.StartStop_PipeFilling_Description,
                new ContextHelpModel { ContextHelpId = "startStop_PipeFilling" }
                );
            }
        }

        /// <summary>
        /// Built with the I/O factory rather than the parameter factory and without a heading. It
        /// is announced again when PipeFillingIoModels changes.
        /// </summary>
        public IIoParameterContentModel PipeFillingIoContent
        {
            get
            {
                var ioModels = _coordinator.PipeFillingIoModels;

                var result = _ioParameterContentModelFactory.Build
                (
                ioModels,
                "",
                "",
                null
                );

                return result;
            }
        }

        /// <summary>
        /// Unlike the assist sleep question, it sets a title, a description and title help as well
        /// as question help.
        /// </summary>
        public IMultipleChoiceQuestionModel LevelSwitchesQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.StartStop_LevelSwitches_Title,
                    Description = Resources.StartStop_LevelSwitches_Description,
                    Question = Resources.StartStop_LevelSwitches_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "startStop_LevelSwitches" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "startStop_LevelSwitchesQuestion" },
                };
            }
        }

        /// <summary>
        /// string.Empty here equals the "" passed by the other sections, so it also has no heading
        /// and no help.
        /// </summary>
        public IParameterContentModel LevelSwitchesContent
        {
            get
            {
                var models = _coordinator.LevelSwitchesModels;

                return _parameterContentModelFactory.Build
                (
                models,
                string.Empty,
                string.Empty,
                null
                );
            }
        }

        /// <summary>
        /// Refreshed through LevelSwitchesIoModels notices, unlike LevelSwitchesContent above.
        /// </summary>
        public IIoParameterContentModel LevelSwitchesIoContent
        {
            get
            {
                var ioModels = _coordinator.LevelSwitchesIoModels;

                var result = _ioParameterContentModelFactory.Build
                (
                ioModels,
                "",
                "",
                null
                );

                return result;
            }
        }

        /// <summary>
        /// Announced again when the coordinator reports that OverCycleModels changed.
        /// </summary>
        public IParameterContentModel OverCycleContent
        {
            get
            {
                var models = _coordinator.OverCycleModels;

                return _parameterContentModelFactory.Build
                (
                    models,
                    Resources.StartStop_OverCycle_Title,
                    Resources.StartStop_OverCycle_Description,
                    new ContextHelpModel { ContextHelpId = "startStop_OverCycle" }
                );
            }
        }
    }
}
