/*
 * Builds the content models for the H300 PID setup page. Parameter getters pass the coordinator's
 * collections straight to the factory, with no list copy, no help prefix and no captions set, and
 * wrap them with titles, descriptions and context help ids. Questions and example images are
 * assembled from resource strings. The constructor subscribes to nothing, so this class raises no
 * change notifications itself, and bound views see new coordinator models only when they read a
 * getter again. Every getter builds a new object on each read.
 */
namespace RENLEZA.Aoi.Services.ContentService.Pid.H300
{
    using System.ComponentModel;
    using System.Windows.Media.Imaging;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.ContextHelp;
    using RENLEZA.Aoi.Coordinators.Pid.H300;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.ViewModels;
    using FenveZa.Common.Utils;

    /// <summary>
    /// Model for the PID Setup view.
    /// </summary>
    public sealed class PidSetupContentService : ContentServiceBase, IPidSetupContentService
    {

        #region Fields

        /// <summary>
        /// Supplies the yes/no answer pairs for the gain, output limiting and error response
        /// questions.
        /// </summary>
        private readonly IContentRepository _contentRepository;
        /// <summary>
        /// Source of the parameter model collections; this class only reads it and never subscribes
        /// to it.
        /// </summary>
        private readonly IPidSetupCoordinator _coordinator;
        /// <summary>
        /// Wraps parameter models, or only text and help, into the content models the getters
        /// return.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Unlike the F600 service, no PropertyChanged handler is attached, so later changes in the
        /// coordinator produce no notification from this class.
        /// </summary>
        public PidSetupContentService(IPidSetupCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory, IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        #endregion

        /// <summary>
        /// Gets the pid setup not applicable content.
        /// </summary>
        /// <value>The pid setup not applicable content.</value>
        public IParameterContentModel SetupNotApplicableContent
        {
            get
            {
                // Built with no parameter models, only an empty title and a description. The help
                // id has no prefix and is the same id that TitleContent uses.
                return _parameterContentModelFactory.Build("", Properties.Resources.PidSetup_SetupNotApplicable_Description,
                    new ContextHelpModel { ContextHelpId = "tab-Pid" });
            }
        }
        
        /// <summary>
        /// Gets the title content.
        /// </summary>
        /// <value>The title content.</value>
        public IParameterContentModel TitleContent
        {
            get
            {
                // Help models in this class carry no ContextHelpPrefix, unlike the F600 service,
                // which sets one on every help model.
                return _parameterContentModelFactory.Build(Properties.Resources.PIDSetup_Title,
                    Properties.Resources.PIDSetup_Description, new ContextHelpModel { ContextHelpId = "tab-Pid" });
            }
        }

        /// <summary>
        /// Gets the PID feedback.
        /// </summary>
        /// <value>The PID feedback.</value>
        public IParameterContentModel PidFeedback
        {
            get
            {
                // The coordinator's collection is handed over as it is; unlike the F600 service,
                // it is not copied with ToList and no prefix is stamped on its models.
                var parameterModels = _coordinator.PidFeedbackModels;
                return _parameterContentModelFactory.Build(parameterModels, 
                        Properties.Resources.PidSetup_PidFeedback_Title, Properties.Resources.PidSetup_PidFeedback_H300_Description,
                        new ContextHelpModel { ContextHelpId = "pidSetup_pidFeedback" });
            }
        }

        /// <summary>
        /// Gets the PID reference question.
        /// </summary>
        /// <value>The PID reference question.</value>
        public IMultipleChoiceQuestionModel PidReferenceQuestion
        {
            get
            {
                // The answers are built here rather than taken from the content repository: key 0
                // is labelled Fixed Reference and key 1 Analog Reference, with literal text
                // labels. A new array is made on each read.
                var referenceModeItems = new[]
                {
                    new NullableKeyValuePair<long, string>(0, "Fixed Reference"),
                    new NullableKeyValuePair<long, string>(1, "Analog Reference")
                };

                // The title and the question each get their own help id, and the description and
                // question text are H300-specific resources.
                return new MultipleChoiceQuestionModel
                {
                    Title = Properties.Resources.PidSetup_PidReference_Title,
                    Description = Properties.Resources.PidSetup_H300_PidReference_Description,
                    Question = Properties.Resources.PidSetup_H300_PidReference_Question,
                    Items = referenceModeItems,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_pidReference" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_pidReferenceQuestion" }
                };
            }
        }
               
        /// <summary>
        /// Gets the PID reference fixed content.
        /// </summary>
        /// <value>The PID reference fixed content.</value>
        public IParameterContentModel PidReferenceFixedContent
        {
            get
            {
                var parameterModels = _coordinator.PidReferenceFixedModels;
                // Parameters for the fixed reference case, built with no title, description or
                // help.
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        /// <summary>
        /// Gets the PID reference analog content.
        /// </summary>
        /// <value>The PID reference analog content.</value>
        public IParameterContentModel PidReferenceAnalogContent
        {
            get
            {
                var parameterModels = _coordinator.PidReferenceAnalogModels;
                // Parameters for the analog reference case, built the same way as
                // PidReferenceFixedContent.
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        /// <summary>
        /// Gets the differential gain required question.
        /// </summary>
        /// <value>The differential gain required question.</value>
        public IMultipleChoiceQuestionModel DifferentialGainRequiredQuestion
        {
            get
            {
                // Same shape as the F600 gain question, but its help models carry no prefix.
                return new MultipleChoiceQuestionModel
                {
                    Title = Properties.Resources.PidSetup_PidGains_Title,
                    Description = Properties.Resources.PidSetup_PidGains_Description,
                    Question = Properties.Resources.PidSetup_PidGains_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidGains" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidGainsQuestion" }
                };

            }
        }
        
        /// <summary>
        /// Gets the proportional and integral gain content.
        /// </summary>
        /// <value>The proportional and integral gain content.</value>
        public IParameterContentModel PropIntGainContent
        {
            get
            {
                // Built with no heading from the coordinator's proportional and integral gain
                // models.
                var parameterModels = _coordinator.PropIntGainModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        /// <summary>
        /// Gets the differential gain content.
        /// </summary>
        /// <value>The differential gain content.</value>
        public IParameterContentModel DiffGainContent
        {
            get
            {
                // Built with no heading from the coordinator's differential gain models.
                var parameterModels = _coordinator.DiffGainModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        /// <summary>
        /// Yes/no question about PID output limiting; the title and the question both point at the
        /// help id pidSetup_PidOutputScaling.
        /// </summary>
        public IMultipleChoiceQuestionModel PidOutputLimitingQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Properties.Resources.PidSetup_H300_OutputLimiting_Title,
                    Description = Properties.Resources.PidSetup_H300_OutputLimiting_Description,
                    Question = Properties.Resources.PidSetup_H300_OutputLimiting_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidOutputScaling" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidOutputScaling" }
                };
            }
        }

        /// <summary>
        /// Output limiting parameters, built with no title, description or help, like the other
        /// parameter lists in this class.
        /// </summary>
        public IParameterContentModel PidOutputLimitingContent
        {
            get
            {
                var parameterModels = _coordinator.PidOutputLimitingModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        /// <summary>
        /// Gets the PID error response inversed question.
        /// </summary>
        /// <value>The PID error response inversed question.</value>
        public IMultipleChoiceQuestionModel PidErrorResponseInvertedQuestion
        {
            get
            {
                // Both help models here use pidSetup_PidErrorResponse, whereas the F600 question
                // sets help only on the title.
                return new MultipleChoiceQuestionModel
                {
                    Title = Properties.Resources.PidSetup_PidErrorResponse_Title,
                    Description = Properties.Resources.PidSetup_PidErrorResponse_Description,
                    Question = Properties.Resources.PidSetup_PidErrorResponse_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidErrorResponse" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidErrorResponse" }
                };
            }
        }

        /// <summary>
        /// Gets the normal error response image.
        /// </summary>
        /// <value>The normal error response image.</value>
        public IImageContentModel ErrorResponseNormalImage
        {
            get
            {
                // The legend and description come from resources here rather than literal text.
                // The bitmap is loaded anew from an assembly-relative pack URI on each read.
                return new ImageContentModel
                {
                    ImageLegend = Properties.Resources.PidSetup_ErrorResponseNormalImage_Legend,
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseNormal.png")),
                    Description = Properties.Resources.PidSetup_ErrorResponseNormalImage_Description
                };
            }
        }

        /// <summary>
        /// Gets the inverted error response image.
        /// </summary>
        /// <value>The inverted error response image.</value>
        public IImageContentModel ErrorResponseInvertedImage
        {
            get
            {
                // Same as ErrorResponseNormalImage, with the inverted diagram and its own resource
                // strings.
                return new ImageContentModel
                {
                    ImageLegend = Properties.Resources.PidSetup_ErrorResponseInvertedImage_Legend,
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseInverted.png")),
                    Description = Properties.Resources.PidSetup_ErrorResponseInvertedImage_Description
                };
            }
        }
    }
}
