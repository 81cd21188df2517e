/*
 * Builds the content models for the F600 PID setup page from an IPidSetupCoordinator. Each
 * parameter getter takes a collection of parameter models from the coordinator, copies it into a
 * list, stamps the shared help prefix onto it and wraps it through a factory with a title,
 * description and context help, so every read returns a fresh wrapper. Questions and example
 * images are built from resource strings and the content repository, without the coordinator. When
 * the coordinator reports a change to one of four model collections, the handler re-raises it
 * under the name of the matching getter, so bound views read that getter again.
 */
namespace RENLEZA.Aoi.Services.ContentService.Pid.F600
{
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using RENLEZA.Aoi.ContextHelp;
    using RENLEZA.Aoi.Coordinators.Pid.F600;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Helpers;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.Models.Io;
    using RENLEZA.Aoi.Models.Units;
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
        /// Source of every parameter model collection read below; its PropertyChanged event drives
        /// the notifications this service raises.
        /// </summary>
        private readonly IPidSetupCoordinator _coordinator;
        /// <summary>
        /// Wraps parameter models, or only a title and description, into the content models that
        /// most getters return.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Used only by the IO getters, PidFeedbackAnalogInputIo and SetpointIoContent.
        /// </summary>
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        /// <summary>
        /// Supplies the yes/no answer pairs shared by the three multiple choice questions in this
        /// class.
        /// </summary>
        private readonly IContentRepository _contentRepository;
        /// <summary>
        /// Used only by UserUnitQuestion.
        /// </summary>
        private readonly IUserUnitSelectionModelFactory _userUnitSelectionModelFactory;

        /// <summary>
        /// Prefix attached to every context help model and stamped onto every parameter model this
        /// class hands out, so help lookups for the page share one root; it equals the help id of
        /// TitleContent.
        /// </summary>
        private readonly string _helpContextPrefix = "tab-Pid";

        #endregion

        #region Constructors
        public PidSetupContentService(IPidSetupCoordinator coordinator,
            IUserUnitSelectionModelFactory userUnitSelectionModelFactory,
            IParameterContentModelFactory parameterContentModelFactory, 
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
            _userUnitSelectionModelFactory = userUnitSelectionModelFactory;
            // This subscription is what lets coordinator changes reach the view; without it the
            // getters would be re-read only when the view asked for them again on its own.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        #endregion

        /// <summary>
        /// Handles the <see cref="IPidSetupCoordinator.PropertyChanged"/> event for the
        /// <see cref="IPidSetupContentService"/> to refresh the parameter models that are shown in the UI.
        /// </summary>
        /// <param name="sender">The publisher of the event: Motor PID coordinator.</param>
        /// <param name="e">The event arguments.</param>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps a coordinator property name to the getter built from it; for example, a change
            // to PidFeedbackModels raises PidFeedback. The names are compared as exact strings, so
            // renaming a coordinator property stops its refresh with no error. Only these four
            // collections are forwarded. The getters over PidFeedbackAnalogInputIoModels,
            // PropIntGainModels, DiffGainModels, FixedFrequencyOrSpeedModels and PidDisabledModels
            // raise nothing here.
            if (Equals(e.PropertyName, "PidFeedbackModels"))
            {
                RaisePropertyChanged("PidFeedback");
            }

            if (Equals(e.PropertyName, "SetpointModels"))
            {
                RaisePropertyChanged("SetpointContent");
            }

            if (Equals(e.PropertyName, "SetpointIoModels"))
            {
                RaisePropertyChanged("SetpointIoContent");
            }

            if (Equals(e.PropertyName, "PidFeedbackAnalogInputModeModels"))
            {
                RaisePropertyChanged("PidFeedbackAnalogInputMode");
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
                // The page title uses the class prefix as both the help id and the prefix, and
                // unlike the list getters it carries no parameter models.
                return _parameterContentModelFactory.Build(Properties.Resources.PIDSetup_Title,
                    Properties.Resources.PIDSetup_Description, new ContextHelpModel { ContextHelpId = "tab-Pid", ContextHelpPrefix = _helpContextPrefix});
            }
        }

        /// <summary>
        /// Gets the user unit question.
        /// </summary>
        public IUserUnitSelectionModel UserUnitQuestion
        {
            get
            {
                // One ContextHelpModel instance is passed for both help arguments, so both refer
                // to the same object; the first two text arguments are empty strings.
                var contextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_feedbackUnitType", ContextHelpPrefix = _helpContextPrefix };
                return _userUnitSelectionModelFactory.Build("", "", Properties.Resources.PIDSetup_UserUnit_Question,
                    contextHelp,
                    contextHelp);
            }
        }

        /// <summary>
        /// Gets the PID feedback analog input IO.
        /// </summary>
        /// <value>The PID feedback analog input IO.</value>
        public IIoParameterContentModel PidFeedbackAnalogInputIo
        {
            get
            {
                // ToList evaluates the coordinator's sequence once, so the prefix is set on the
                // same list that the factory then receives; each read makes a new list and a new
                // wrapper.
                var ioParameterModels = _coordinator.PidFeedbackAnalogInputIoModels.ToList();
                ioParameterModels.SetContextHelpPrefix(_helpContextPrefix);
                return _ioParameterContentModelFactory.Build(ioParameterModels, 
                    Properties.Resources.PidSetup_PidFeedbackInputIo_Title, Properties.Resources.PidSetup_PidFeedbackInputIo_Description,
                    new ContextHelpModel { ContextHelpId = "pidSetup_pidFeedbackInput", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        /// <summary>
        /// Gets the PID feedback analog input mode.
        /// </summary>
        /// <value>The PID feedback analog input mode.</value>
        public IParameterContentModel PidFeedbackAnalogInputMode
        {
            get
            {
                // Unlike the other getters, only the first model gets the caption and the prefix;
                // any later models are passed on as the coordinator gave them.
                var parameterModels = _coordinator.PidFeedbackAnalogInputModeModels.ToList();
                var parameterModel = parameterModels.FirstOrDefault();
                // An empty collection makes FirstOrDefault return null, so nothing is set and the
                // factory gets an empty list. Otherwise the caption overwrites whatever caption
                // the first model carried, on every read.
                if (parameterModel != null)
                {
                    parameterModel.Caption = Properties.Resources.PidSetupCoordinator_PIDFeedbackAnalogInputMode_Caption;
                    parameterModel.SetContextHelpPrefix(_helpContextPrefix);
                }
                // Built with an empty title, an empty description and no help model, unlike
                // PidFeedback below, which carries its own heading text and help id.
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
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
                var parameterModels = _coordinator.PidFeedbackModels.ToList();
                parameterModels.SetContextHelpPrefix(_helpContextPrefix);
                // Uses the F600-specific description resource; the H300 service builds the same
                // block with its own description resource.
                return _parameterContentModelFactory.Build(parameterModels, 
                    Properties.Resources.PidSetup_PidFeedback_Title, Properties.Resources.PidSetup_PidFeedback_F600_Description,
                    new ContextHelpModel { ContextHelpId = "pidSetup_pidFeedback", ContextHelpPrefix = _helpContextPrefix});
            }
        }

        /// <summary>
        /// Gets the setpoint question.
        /// </summary>
        /// <value>The setpoint question.</value>
        public IMultipleChoiceQuestionModel SetpointQuestion
        {
            get
            {
                // A new question model is built on every read. Its answers are the yes/no pairs
                // from the content repository, and the title and the question get separate help
                // ids.
                return new MultipleChoiceQuestionModel
                {
                    Title = Properties.Resources.PidSetup_PidReference_Title,
                    Description = Properties.Resources.PidSetup_Setpoint_Description,
                    Question = Properties.Resources.PidSetup_F600_PidReference_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_pidReference", ContextHelpPrefix = _helpContextPrefix },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_pidReferenceQuestion", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

        /// <summary>
        /// Gets the setpoint content.
        /// </summary>
        /// <value>The setpoint content.</value>
        public IParameterContentModel SetpointContent
        {
            get
            {
                // Re-read when the coordinator raises SetpointModels, which the handler forwards
                // as SetpointContent.
                var parameterModels = _coordinator.SetpointModels.ToList();
                parameterModels.SetContextHelpPrefix(_helpContextPrefix);
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        /// <summary>
        /// Gets the setpoint io content.
        /// </summary>
        /// <value>The setpoint io content.</value>
        public IIoParameterContentModel SetpointIoContent
        {
            get 
            {
                // Re-read when SetpointIoModels changes; it is built through the IO factory with
                // no title, description or help model.
                var ioParameterModels = _coordinator.SetpointIoModels.ToList();
                ioParameterModels.SetContextHelpPrefix(_helpContextPrefix);
                return _ioParameterContentModelFactory.Build(ioParameterModels, "", "", null);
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
                return new MultipleChoiceQuestionModel
                {
                    Title = Properties.Resources.PidSetup_PidGains_Title,
                    Description = Properties.Resources.PidSetup_PidGains_Description,
                    Question = Properties.Resources.PidSetup_PidGains_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidGains", ContextHelpPrefix = _helpContextPrefix },
                    QuestionContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidGainsQuestion", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

        /// <summary>
        /// Gets the PID proportional and integral gain content.
        /// </summary>
        /// <value>The PID proportional and integral gain content.</value>
        public IParameterContentModel PropIntGainContent
        {
            get
            {
                // Built with no heading. Changes to these models are not forwarded by the handler,
                // so this content reflects the coordinator only at the moment it is read.
                var parameterModels = _coordinator.PropIntGainModels.ToList();
                parameterModels.SetContextHelpPrefix(_helpContextPrefix);
                return _parameterContentModelFactory.Build(parameterModels, "", "", null);
            }
        }

        /// <summary>
        /// Gets the PID differential gain content.
        /// </summary>
        /// <value>The PID differential gain content.</value>
        public IParameterContentModel DiffGainContent
        {
            get
            {
                // Same pattern as PropIntGainContent, over the coordinator's differential gain
                // models.
                var parameterModels = _coordinator.DiffGainModels.ToList();
                parameterModels.SetContextHelpPrefix(_helpContextPrefix);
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
                // Only the title gets context help here; QuestionContextHelp is left unset, unlike
                // the two other questions in this class.
                return new MultipleChoiceQuestionModel
                {
                    Title = Properties.Resources.PidSetup_PidErrorResponse_Title,
                    Description = Properties.Resources.PidSetup_PidErrorResponse_Description,
                    Question = Properties.Resources.PidSetup_PidErrorResponse_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel { ContextHelpId = "pidSetup_PidErrorResponse", ContextHelpPrefix = _helpContextPrefix }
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
                // The bitmap is loaded from an assembly-relative pack URI each time the getter
                // runs. The legend and description are literal English text rather than resource
                // strings.
                return new ImageContentModel
                {
                    ImageLegend = "Normal error response example",
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseNormal.png")),
                    Description = "A pumping system with a pressure feedback device gives a high PID output with a low pressure, and a low PID output with high pressure. In this scenario when the feedback is above the setpoint the setpoint the motor reference will reduce down to the minimum. In order to wake the system the PID Feedback must be below the wake threshold."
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
                // Same construction as ErrorResponseNormalImage, with the inverted diagram and its
                // own literal text.
                return new ImageContentModel
                {
                    ImageLegend = "Inverted error response example",
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseInverted.png")),
                    Description = "A cooling system with a temperature feedback device gives a high PID output with a high temperature, and a low PID output with low temperature. In this scenario when the feedback is below the setpoint the motor reference will reduce down to the minimum. In order to wake the system the PID Feedback must be above the wake threshold."
                };
            }
        }

        /// <summary>
        /// Gets the fixed frequency or speed content.
        /// </summary>
        /// <value>The fixed frequency or speed content.</value>
        public IParameterContentModel FixedFrequencyOrSpeedContent
        {
            get
            {
                var parameterModels = _coordinator.FixedFrequencyOrSpeedModels.ToList();
                parameterModels.SetContextHelpPrefix(_helpContextPrefix);
                // Shares the help id pidSetup_FixedFrequency with PidDisabledContent, so both
                // blocks point at the same help entry.
                return _parameterContentModelFactory.Build(parameterModels,
                    RENLEZA.Aoi.Properties.Resources.PidSetup_FixedSpeed_Title, Properties.Resources.PidSetup_FixedSpeed_Description,
                    new ContextHelpModel { ContextHelpId = "pidSetup_FixedFrequency", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        /// <summary>
        /// Gets the pid disabled content configuration.
        /// </summary>
        /// <value>The pid disabled content.</value>
        public IParameterContentModel PidDisabledContent
        {
            get
            {
                var parameterModels = _coordinator.PidDisabledModels.ToList();
                parameterModels.SetContextHelpPrefix(_helpContextPrefix);
                // Built with an empty title but with a description, and with the same help id as
                // FixedFrequencyOrSpeedContent.
                return _parameterContentModelFactory.Build(parameterModels, "", Properties.Resources.PidSetup_FixedSpeedApplication_Description,
                    new ContextHelpModel { ContextHelpId = "pidSetup_FixedFrequency", ContextHelpPrefix = _helpContextPrefix });
            }
        }

    }
}
