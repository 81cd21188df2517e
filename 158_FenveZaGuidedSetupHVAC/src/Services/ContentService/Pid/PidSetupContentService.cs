/*
 * Supplies the content of the PID setup page: parameter content built by the factory from the PID
 * coordinator's model collections, multiple choice questions, and two image models. Each property
 * builds a new object on every read, and this class raises no change notifications, so callers see
 * the coordinator's current models only when they read again. Question titles, descriptions and
 * texts come from resource files. Answer items come either from an inline table or from the
 * content repository's shared yes/no pairs, and context help ids tie each piece to its help topic.
 */
using System.Windows.Media.Imaging;
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.HVAC.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService.Pid
{
    /// <summary>
    /// The service keeps no state besides its three dependencies, so reads need no particular order
    /// and may be repeated.
    /// </summary>
    public sealed class PidSetupContentService : ContentServiceBase, IPidSetupContentService
    {
        #region Private Fields

        /// <summary>
        /// Source of the yes/no answer pairs shared by three of the four questions.
        /// </summary>
        private readonly IContentRepository _contentRepository;
        /// <summary>
        /// Provides the parameter model collections for the feedback, reference, gain and output
        /// limiting sections.
        /// </summary>
        private readonly IPidSetupCoordinator _coordinator;
        /// <summary>
        /// Wraps either a model collection or just a title and description into a parameter content
        /// model.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PidSetupContentService"/> class.
        /// </summary>
        /// <param name="coordinator">The coordinator.</param>
        /// <param name="parameterContentModelFactory">The parameter content model factory.</param>
        /// <param name="contentRepository">The content repository.</param>
        public PidSetupContentService(
            IPidSetupCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        #endregion Public Constructors

        #region Public Properties

        #region GlobalContent

        /// <summary>
        /// Gets the setup not applicable content.
        /// </summary>
        /// <value>The setup not applicable content.</value>
        public IParameterContentModel SetupNotApplicableContent
            => _parameterContentModelFactory.Build("", Resources.PidSetup_SetupNotApplicable_Description, new ContextHelpModel { ContextHelpId = "tab-Pid" });

        /// <summary>
        /// Gets the title content.
        /// </summary>
        /// <value>The title content.</value>
        public IParameterContentModel TitleContent
            => _parameterContentModelFactory.Build(Shared.Properties.Resources.PIDSetup_Title, Shared.Properties.Resources.PIDSetup_Description, new ContextHelpModel { ContextHelpId = "tab-Pid" });

        #endregion GlobalContent

        #region BasicContent

        /// <summary>
        /// Gets the PID feedback.
        /// </summary>
        /// <value>The PID feedback.</value>
        public IParameterContentModel PidFeedback
        {
            get
            {
                // The coordinator is read on each get, so a rebuilt or replaced collection is
                // picked up without any notification.
                var parameterModels = _coordinator.PidFeedbackModels;
                // Unlike the reference, gain and output limiting contents, this call passes a
                // title, a description and a context help id rather than empty strings and null.
                return _parameterContentModelFactory.Build(parameterModels, Shared.Properties.Resources.PidSetup_PidFeedback_Title, Resources.PidSetup_PidFeedback_H300_Description, new ContextHelpModel { ContextHelpId = "pidSetup_pidFeedback" });
            }
        }

        #endregion BasicContent

        #region PidReferenceContent

        /// <summary>
        /// Gets the PID reference question.
        /// </summary>
        /// <value>The PID reference question.</value>
        public IMultipleChoiceQuestionModel PidReferenceQuestion
        {
            // A fresh question model and item array are created on each read, so changes made to
            // one returned instance do not carry into the next.
            get
            {
                // The two choices are built inline with keys 0 and 1 and with labels written as
                // literals, not taken from the resource files like the rest of the question.
                var pidReferenceQuestionData = new []
                {
                    new NullableKeyValuePair<long, string>(0, "Fixed Reference"),
                    new NullableKeyValuePair<long, string>(1, "Analog Reference")
                };

                // Title and question have separate help ids here, while the output limiting and
                // error response questions reuse one id for both.
                return new MultipleChoiceQuestionModel
                {
                    Title = Shared.Properties.Resources.PidSetup_PidReference_Title,
                    Description = Resources.PidSetup_H300_PidReference_Description,
                    Question = Resources.PidSetup_H300_PidReference_Question,
                    Items = pidReferenceQuestionData,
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
                // Empty strings for title and description and null for context help are passed,
                // the same pattern used by the other sub-section contents.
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
                // Read fresh from the coordinator on each get, like the fixed reference models.
                var parameterModels = _coordinator.PidReferenceAnalogModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        #endregion PidReferenceContent

        #region IntegralAndDifferentialGainContent

        /// <summary>
        /// Gets the differential gain required question.
        /// </summary>
        /// <value>The differential gain required question.</value>
        public IMultipleChoiceQuestionModel DifferentialGainRequiredQuestion
        {
            // Built anew on each get, with no state taken from the coordinator.
            get
            {
                // Items come from the repository's YesNoQuestionsKeyValuePairs, the same source
                // used by the output limiting and error response questions.
                return new MultipleChoiceQuestionModel
                {
                    Title = Shared.Properties.Resources.PidSetup_PidGains_Title,
                    Description = Shared.Properties.Resources.PidSetup_PidGains_Description,
                    Question = Shared.Properties.Resources.PidSetup_PidGains_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidGains" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidGainsQuestion" }
                };
            }
        }

        /// <summary>
        /// Gets the prop int gain content.
        /// </summary>
        /// <value>The prop int gain content.</value>
        public IParameterContentModel PropIntGainContent
        {
            get
            {
                // Both gain contents belong to DifferentialGainRequiredQuestion's region, and each
                // is built with empty title and description and no context help.
                var parameterModels = _coordinator.PropIntGainModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        /// <summary>
        /// Gets the diff gain content.
        /// </summary>
        /// <value>The diff gain content.</value>
        public IParameterContentModel DiffGainContent
        {
            get
            {
                var parameterModels = _coordinator.DiffGainModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        #endregion IntegralAndDifferentialGainContent

        #region Output limiting content

        /// <summary>
        /// Gets the PID output limiting question.
        /// </summary>
        /// <value>The PID output limiting question.</value>
        public IMultipleChoiceQuestionModel PidOutputLimitingQuestion
        {
            get
            {
                // Title, description and question come from this project's resources, while the
                // other two yes/no questions take theirs from the shared resources.
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.PidSetup_H300_OutputLimiting_Title,
                    Description = Resources.PidSetup_H300_OutputLimiting_Description,
                    Question = Resources.PidSetup_H300_OutputLimiting_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidOutputScaling" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidOutputScaling" }
                };
            }
        }

        /// <summary>
        /// Gets the PID output limiting content.
        /// </summary>
        /// <value>The PID output limiting content.</value>
        public IParameterContentModel PidOutputLimitingContent
        {
            get
            {
                // Reads the coordinator's output limiting models at each get and wraps them with
                // no title, description or help.
                var parameterModels = _coordinator.PidOutputLimitingModels;
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        #endregion Output limiting content

        #region Invert PID response content

        /// <summary>
        /// Gets the PID error response inverted question.
        /// </summary>
        /// <value>The PID error response inverted question.</value>
        public IMultipleChoiceQuestionModel PidErrorResponseInvertedQuestion
        {
            get
            {
                // Both help ids are the same string, so the title and the question point to the
                // same help topic.
                return new MultipleChoiceQuestionModel
                {
                    Title = Shared.Properties.Resources.PidSetup_PidErrorResponse_Title,
                    Description = Shared.Properties.Resources.PidSetup_PidErrorResponse_Description,
                    Question = Shared.Properties.Resources.PidSetup_PidErrorResponse_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidErrorResponse" },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidErrorResponse" }
                };
            }
        }

        /// <summary>
        /// Gets the error response normal image.
        /// </summary>
        /// <value>The error response normal image.</value>
        public IImageContentModel ErrorResponseNormalImage
        {
            // Paired with ErrorResponseInvertedImage; each read constructs a new ImageContentModel
            // and a new BitmapImage.
            get
            {
                // The image path is passed to the pack URI helper as an assembly-relative path,
                // and a new BitmapImage is created from the resulting URI on every read.
                return new ImageContentModel
                {
                    ImageLegend = Resources.PidSetup_ErrorResponseNormalImage_Legend,
                    ImageDiagram = new BitmapImage(Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseNormal.png")),
                    Description = Resources.PidSetup_ErrorResponseNormalImage_Description
                };
            }
        }

        /// <summary>
        /// Gets the error response inverted image.
        /// </summary>
        /// <value>The error response inverted image.</value>
        public IImageContentModel ErrorResponseInvertedImage
        {
            get
            {
                // Differs from the normal image only in its legend, description and asset file.
                return new ImageContentModel
                {
                    ImageLegend = Resources.PidSetup_ErrorResponseInvertedImage_Legend,
                    ImageDiagram = new BitmapImage(Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseInverted.png")),
                    Description = Resources.PidSetup_ErrorResponseInvertedImage_Description
                };
            }
        }

        #endregion

        #endregion
    }
}
