/*
 * Supplies the volume-and-flow setup step's content: yes/no question models, an image model, and
 * parameter and I/O content models built through two factories from the coordinator's collections.
 * Question models take their answer items from the content repository. Content getters read the
 * coordinator on every access, so nothing is cached. Two getters first copy the coordinator's
 * models into a list and set the tab's help prefix on it before building. Unlike the status
 * service, this one does not subscribe to coordinator changes.
 */
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Properties;
using System.Linq;
using FenveZa.GuidedSetup.Shared.Models.Io;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public sealed class VolumeAndFlowContentService
        : ContentServiceBase, IVolumeAndFlowContentService
    {
        #region Private readonly fields

        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IVolumeAndFlowCoordinator _coordinator;
        private readonly IContentRepository _contentRepository;

        /// <summary>
        /// Help prefix applied to the I/O and stop-on-volume model lists and to some help models;
        /// its value equals the help id used by the main title question.
        /// </summary>
        private readonly string _helpContextPrefix = "tab-VolumeAndFlow";
        
        #endregion

        #region Constructor

        public VolumeAndFlowContentService(IVolumeAndFlowCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        #endregion

        #region Getters for content

        /// <summary>
        /// Builds a new question model on each read, with the repository's yes/no pairs as the
        /// answers. Title and question share the tab-level help id, written as a literal rather
        /// than through the prefix field.
        /// </summary>
        public IMultipleChoiceQuestionModel TitleContentQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.VolumeAndFlowMainTitle,
                    Description = Resources.VolumeAndFlowMainDescription,
                    Question = Resources.VolumeAndFlowQuestion,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel() { ContextHelpId = "tab-VolumeAndFlow"},
                    QuestionContextHelp = new ContextHelpModel() { ContextHelpId = "tab-VolumeAndFlow" }
                };
            }
        }

        public IParameterContentModel VolumeAndFlowConfigurationContent
        {
            get
            {
                // Passes title, description and help positionally, where the status getters use
                // named arguments.
                var content = _coordinator.VolumeAndFlowConfigurationContentModels;
                return _parameterContentModelFactory.Build(content, 
                    Resources.VolumeAndFlowConfigurationTitle, 
                    Resources.VolumeAndFlowConfigurationDescription,
                    new ContextHelpModel() { ContextHelpId = "VolumeAndFlow-VolumeAndFlowConfiguration"});
            }
        }

        public IIoParameterContentModel VolumeResetInputContent
        {
            get
            {
                // ToList turns the coordinator's sequence into a list so the prefix can be set on
                // it before the I/O factory receives it. The help model carries the same prefix.
                var ioModels = _coordinator.VolumeResetInputContentModels.ToList();
                ioModels.SetContextHelpPrefix(_helpContextPrefix);
                
                return _ioParameterContentModelFactory.Build(ioModels, 
                    contextHelp: new ContextHelpModel() { ContextHelpId = "VolumeAndFlow-VolumeResetInput", ContextHelpPrefix = _helpContextPrefix});
            }
        }

        public IImageContentModel VolumeAndFlowConfigurationImageContent
        {
            get
            {
                // Title and description are empty, so only the diagram and its help id carry
                // content. A new BitmapImage is created on each read from the assembly-relative
                // path, so the PNG must exist at that path.
                return new ImageContentModel()
                {
                    Title = string.Empty,
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/VolumeAndFlowDiagram.png")),
                    Description = string.Empty,
                    HelpId = "VolumeAndFlow-VolumeAndFlowConfiguration"
                };
            }
        }

        /// <summary>
        /// Both help models pair the stop-threshold id with the tab prefix.
        /// </summary>
        public IMultipleChoiceQuestionModel StopOnVolumeQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.VolumeAndFlowStopOnVolumeTitle,
                    Description = Resources.VolumeAndFlowStopOnVolumeDescription,
                    Question = Resources.VolumeAndFlowStopOnVolumeQuestion,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel() { ContextHelpId = "VolumeAndFlow-VolumePumpedStopThreshold", ContextHelpPrefix = _helpContextPrefix },
                    QuestionContextHelp = new ContextHelpModel() { ContextHelpId = "VolumeAndFlow-VolumePumpedStopThreshold", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

        public IParameterContentModel StopOnVolumeContent
        {
			get
			{
                var content = _coordinator.StopOnVolumeContentModels.ToList();
                content.SetContextHelpPrefix(_helpContextPrefix);

				// Passes empty title and description and no help model; help for these models
				// rests on the prefix set on the list just before.
				return _parameterContentModelFactory.Build(content, "", "", null);
			}
        }

        public IParameterContentModel MonitoringTitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(Resources.MonitoringTitle, 
                    null, 
                    new ContextHelpModel() { ContextHelpId = "VolumeAndFlow-VolumeAndFlowMonitoring"});
            }
        }

        public IParameterContentModel MonitoringNotRequiredContent
        {
            get
            {
                // Passes null where the title getters pass a title, so the factory gets only the
                // not-required message and the monitoring help id.
                return _parameterContentModelFactory.Build(null,
                    Resources.MonitoringNotRequiredMessage,
                    new ContextHelpModel() { ContextHelpId = "VolumeAndFlow-VolumeAndFlowMonitoring" });
            }
        }

        public IParameterContentModel VolumeAndFlowMonitoringContent
        {
            get
            {
                // The monitoring values and the bit models below share one description and help id
                // but come from separate coordinator collections.
                var content = _coordinator.VolumeAndFlowMonitoringContentModels;
                return _parameterContentModelFactory.Build(content, 
                    description: Resources.MonitoringDescription, 
                    contextHelp: new ContextHelpModel() { ContextHelpId = "VolumeAndFlow-VolumeAndFlowMonitoring"});
            }
        }

		public IParameterContentModel VolumeAndFlowMonitoringBitsContent
		{
			get
			{
				var content = _coordinator.VolumeAndFlowMonitoringBitsContentModels;
				return _parameterContentModelFactory.Build(content,
					description: Resources.MonitoringDescription,
					contextHelp: new ContextHelpModel() { ContextHelpId = "VolumeAndFlow-VolumeAndFlowMonitoring" });
			}
		}

		#endregion
	}
}
