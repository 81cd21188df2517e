/*
 * Supplies the no-flow setup page with its content: a page title, a flow switch question with the
 * flow switch parameters and I/O, and a stop-system software question with its detection
 * parameters. The parameter and I/O sections read the no-flow coordinator's current models on each
 * access. They pass them, with resource strings and a context help ID, to the parameter content
 * factory, or to the I/O parameter content factory for the flow switch I/O. Both questions use the
 * repository's yes/no items, and every property get returns a freshly built model.
 */
#region Namespaces

using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Services.ContentService;
using RENLEZA.Aoi.Coordinators.F600;
using System.ComponentModel;
using RENLEZA.Aoi.ContextHelp;

#endregion

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public sealed class NoFlowSetupContentService : ContentServiceBase, INoFlowSetupContentService
    {
        #region Fields

        private readonly RENLEZA.Aoi.Factories.IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IContentRepository _contentRepository;
        /// <summary>
        /// Used only by FlowSwitchIoContent; every other section goes through
        /// _parameterContentModelFactory.
        /// </summary>
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        /// <summary>
        /// Holds the flow switch, software detection and flow switch I/O models that the sections
        /// read.
        /// </summary>
        private readonly INoFlowSetupCoordinator _coordinator;

        #endregion Fields

        #region Constructor

        public NoFlowSetupContentService(INoFlowSetupCoordinator coordinator, RENLEZA.Aoi.Factories.IParameterContentModelFactory parameterContentModelFactory, 
            IIoParameterContentModelFactory ioParameterContentModelFactory, IContentRepository contentRepository)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _coordinator = coordinator;
        }

        #endregion Constructor

        #region Properties

        public IParameterContentModel TitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(
                    Resources.NoFlowSetup_Title,
                    Resources.NoFlowSetup_Description,
                    new ContextHelpModel()
                    {
                        ContextHelpId = "tab-NoFlow"
                    }
                    );
            }
        }

        /// <summary>
        /// Passes an empty title and description and a null context help, so this section carries
        /// only the flow switch parameters. The factory receives null rather than a
        /// ContextHelpModel here.
        /// </summary>
        public IParameterContentModel FlowSwitchContent
        {
            get
            {
                var flowSwitchModels = _coordinator.FlowSwitchModels;
                return _parameterContentModelFactory.Build(flowSwitchModels,
                    string.Empty,
                    string.Empty,
                    null
                    );
            }
        }

        /// <summary>
        /// A heading with no parameters; it shares the noFlow_StopSystemSoftware help ID with
        /// SoftwareDetectionContent.
        /// </summary>
        public IParameterContentModel StopSystemTitleContent
        {
            get
            {
                return _parameterContentModelFactory.Build(
                    Resources.NoFlow_StopSystem_Title,
                    Resources.NoFlow_StopSystem_Description,
                    new ContextHelpModel()
                    {
                        ContextHelpId = "noFlow_StopSystemSoftware"
                    }
                  
                    );
            }
        }

        public IParameterContentModel SoftwareDetectionContent
        {
            get
            {
                var softwareDetectionModels = _coordinator.SoftwareDetectionModels;
                return _parameterContentModelFactory.Build(softwareDetectionModels,
                    string.Empty,
                    Resources.NoFlow_FlowSwitch_QuestionDescription,
                    new ContextHelpModel()
                    {
                        ContextHelpId = "noFlow_StopSystemSoftware"
                    }

                  );
            }
        }

        /// <summary>
        /// Returns the I/O content type rather than a parameter content, because the flow switch
        /// I/O models go through the I/O factory.
        /// </summary>
        public IIoParameterContentModel FlowSwitchIoContent
        {
            get
            {
                var flowSwitchIo = _coordinator.FlowSwitchIoModels;
                return _ioParameterContentModelFactory.Build(flowSwitchIo,
                    string.Empty,
                    Resources.NoFlow_StopSystem_QuestionDescription,
                    new ContextHelpModel()
                    {
                        ContextHelpId = "noFlow_StopSystemFlowSwitch"
                    }

                  );
            }
        }

        /// <summary>
        /// Unlike SoftwareDetectionQuestion, this question carries its own title, description and a
        /// separate title help ID besides the question help ID.
        /// </summary>
        public IMultipleChoiceQuestionModel FlowSwitchQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.NoFlow_FlowSwitch_Title,
                    Description = Resources.NoFlow_FlowSwitch_Description,
                    Question = Resources.NoFlow_FlowSwitch_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel(){ContextHelpId = "noFlow_StopSystemFlowSwitch"},
                    QuestionContextHelp = new ContextHelpModel(){ContextHelpId = "noFlow_StopSystemFlowSwitchQuestion"}
                };
            }
        }

        /// <summary>
        /// Title and description are set to empty strings and no title help is given. Only the
        /// question text and its help ID differ in kind from the flow switch question.
        /// </summary>
        public IMultipleChoiceQuestionModel SoftwareDetectionQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = string.Empty,
                    Description = string.Empty,
                    Question = Resources.NoFlow_StopSystem_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelpModel(){ContextHelpId = "noFlow_StopSystemSoftwareQuestion" }
                };
            }
        }

        #endregion Properties
    }
}
