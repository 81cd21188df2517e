/*
 * Builds the display content for the pump-cleaning setup step: yes/no questions, a manual-clean
 * input section, time-interval settings, a cleaning profile with its diagram, and monitoring
 * sections. The question models are built directly and take their answer options from the content
 * repository. The parameter sections get their models from the pump-cleaning coordinator and pass
 * them through the two factories with resource texts and help ids. Each property creates a new
 * model on every read. Only the manual-clean inputs and the time-interval parameters get the
 * "tab-PumpCleaning" prefix applied to their items.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Commands;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.Common.Utils;
using System.Windows.Media.Imaging;
using FenveZa.GuidedSetup.Shared.Models.Io;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public sealed class PumpCleaningContentService : ContentServiceBase, IPumpCleaningContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IPumpCleaningCoordinator _coordinator;
        private readonly IContentRepository _contentRepository;
        /// <summary>
        /// Used as a help id by the questions and stamped as a prefix onto the manual-clean and
        /// time-interval models.
        /// </summary>
        private readonly string _helpContextPrefix = "tab-PumpCleaning";

        public PumpCleaningContentService(IPumpCleaningCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        /// <summary>
        /// The yes/no options are read from the repository on each access, and the same repository
        /// property feeds all three questions in this class.
        /// </summary>
        public IMultipleChoiceQuestionModel TitleContentQuestion => new MultipleChoiceQuestionModel
        {
            Title = Resources.PumpCleaningMainTitle,
            Description = Resources.PumpCleaningMainDescription,
            Question = Resources.PumpCleaningMainQuestion,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            TitleContextHelp = new ContextHelpModel { ContextHelpId = _helpContextPrefix },
            QuestionContextHelp = new ContextHelpModel
            {
                ContextHelpId = _helpContextPrefix
            }
        };

        /// <summary>
        /// Title and description are empty, so only the question is supplied; unlike the main title
        /// question, its title help also carries the prefix.
        /// </summary>
        public IMultipleChoiceQuestionModel RunBackwardsContentQuestion => new MultipleChoiceQuestionModel
        {
            Title = string.Empty,
            Description = string.Empty,
            Question = Resources.PumpCleaningRunBackwardsQuestion,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            TitleContextHelp = new ContextHelpModel { ContextHelpId = _helpContextPrefix, ContextHelpPrefix = _helpContextPrefix },
            QuestionContextHelp = new ContextHelpModel
            {
                ContextHelpId = _helpContextPrefix
            }
        };

        public IIoParameterContentModel ManualCleanInputContent
        {
            get
            {
                // The sequence is enumerated once into a list, which is both prefixed and passed
                // to the factory.
                var ioModels = _coordinator.ManualCleanInputContentModels.ToList();
                ContextHelpHelper.SetContextHelpPrefix(ioModels, _helpContextPrefix);

                return _ioParameterContentModelFactory.Build(
                    ioModels,
                    Resources.PumpCleaningManualInputTitle,
                    Resources.PumpCleaningManualInputDescription,
                    new ContextHelpModel{ ContextHelpId = "PumpCleaning-ManualCleaning", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        /// <summary>
        /// The title help and the question help are identical, each with the same id and prefix.
        /// </summary>
        public IMultipleChoiceQuestionModel TimeIntervalContentQuestion => new MultipleChoiceQuestionModel
        {
            Title = Resources.PumpCleaningTimeIntervalTitle,
            Description = Resources.PumpCleaningTimeIntervalDescription,
            Question = Resources.PumpCleaningTimeIntervalQuestion,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            TitleContextHelp = new ContextHelpModel
            {
                ContextHelpId = "PumpCleaning-TimeInterval",
                ContextHelpPrefix = _helpContextPrefix
            },
            QuestionContextHelp = new ContextHelpModel
            {
                ContextHelpId = "PumpCleaning-TimeInterval",
                ContextHelpPrefix = _helpContextPrefix
            }
        };

        public IParameterContentModel TimeIntervalCleaningContent
        {
            get
            {
                // Materialized and prefixed like the manual-clean inputs, so each parameter
                // carries the tab prefix.
                var parameterModels = _coordinator.TimeIntervalCleaningContentModels.ToList();
                ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);

                // Empty title and description and a null help model give a section with no heading
                // text and no section-level help, while each parameter keeps its own prefixed
                // help.
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        public IParameterContentModel PumpCleaningProfileContent
        {
            get
            {
                // Passed through without a prefix step.
                var parameterModels = _coordinator.PumpCleaningProfileContentModels;
                return _parameterContentModelFactory.Build(
                    parameterModels,
                    Resources.PumpCleaningProfileTitle,
                    Resources.PumpCleaningProfileDescription,
                    new ContextHelpModel {ContextHelpId = "PumpCleaning-PumpCleaningProfile"});
            }
        }

        /// <summary>
        /// The asset path is fixed here, so every device gets the same diagram; the help id matches
        /// the profile section above.
        /// </summary>
        public IImageContentModel PumpCleaningProfileImageContent => new ImageContentModel
        {
            Title = string.Empty,
            ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PumpCleaningProfileDiagram.png")),
            Description = String.Empty,
            HelpId = "PumpCleaning-PumpCleaningProfile"
        };

        /// <summary>
        /// Three-argument overload with a null description, giving a heading-only model.
        /// </summary>
        public IParameterContentModel MonitoringTitleContent => _parameterContentModelFactory.Build(
            Resources.MonitoringTitle,
            null,
            new ContextHelpModel { ContextHelpId = "PID-PumpPIDMonitoring" });

        /// <summary>
        /// A null title with only the message text.
        /// </summary>
        public IParameterContentModel MonitoringNotRequiredContent => _parameterContentModelFactory.Build(
            null,
            Resources.MonitoringNotRequiredMessage,
            new ContextHelpModel { ContextHelpId = "PumpCleaning-PumpCleaningMonitoring" });

        public IParameterContentModel PumpCleaningMonitoringContent
        {
            get
            {
                var parameterModels = _coordinator.PumpCleaningMonitoringContentModels;
                // The null title leaves the heading to MonitoringTitleContent.
                return _parameterContentModelFactory.Build(
                    parameterModels,
                    null,
                    Resources.MonitoringDescription,
                    new ContextHelpModel { ContextHelpId = "PumpCleaning-PumpCleaningMonitoring" });
            }
        }

        public IParameterContentModel PumpCleaningMonitoringBitsContent
        {
            get
            {
                // Shares its description and help id with PumpCleaningMonitoringContent; only the
                // coordinator list differs.
                var parameterModels = _coordinator.PumpCleaningMonitoringBitsContentModels;
                return _parameterContentModelFactory.Build(
                    parameterModels,
                    null,
                    Resources.MonitoringDescription,
                    new ContextHelpModel { ContextHelpId = "PumpCleaning-PumpCleaningMonitoring" });
            }
        }
    }
}
