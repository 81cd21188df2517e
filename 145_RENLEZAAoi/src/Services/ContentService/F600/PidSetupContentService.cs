/*
 * Supplies the PID setup page with its headings, questions, images and parameter content models,
 * building each one fresh on every property read from localized resources, the content repository
 * and the coordinator's current model lists. Parameter groups come from the coordinator and are
 * wrapped by either the parameter or the IO content factory. The three yes/no questions share the
 * repository's yes/no item list. Coordinator change notifications are relayed as change
 * notifications for the matching content properties, so bound views read them again and get
 * rebuilt content. The subscription happens in the constructor, so the coordinator must be
 * non-null when the service is created.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.Configuration.F600;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Enums.F600;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.Io;
using RENLEZA.Aoi.Models.Parameters;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Settings;
using FenveZa.Common.Utils;
using Ninject;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public sealed class PidSetupContentService : ContentServiceBase, IPidSetupContentService
    {
        /// <summary>
        /// Source of the model lists behind the feedback, setpoint, gain, fixed-speed and
        /// PID-disabled content; its PropertyChanged event drives the handler below.
        /// </summary>
        private readonly IPidSetupCoordinator _coordinator;
        /// <summary>
        /// Provides the user units offered as choices in UserUnitQuestion.
        /// </summary>
        private readonly IUserUnitSetting _userUnitSetting;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        /// <summary>
        /// Supplies the shared yes/no item list used by the setpoint, gains and error-response
        /// questions.
        /// </summary>
        private readonly IContentRepository _contentRepository;

        [DebuggerStepThrough]
        public PidSetupContentService(IPidSetupCoordinator coordinator, IUserUnitSetting userUnitSetting,
            IParameterContentModelFactory parameterContentModelFactory, IIoParameterContentModelFactory ioParameterContentModelFactory, IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _userUnitSetting = userUnitSetting;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
            // Subscribed once at construction; from then on, coordinator model changes are
            // translated into this service's own change notifications.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Maps coordinator property names to the content properties built from them:
        /// PidFeedbackModels to PidFeedback, SetpointModels to SetpointContent and SetpointIoModels
        /// to SetpointIoContent. Any other name, including the gain and fixed-speed model lists,
        /// raises nothing here. The checks are separate ifs, but one event carries one name, so at
        /// most one of them fires.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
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
        }

        /// <summary>
        /// Page heading built from resource strings and a help id, with no parameter models
        /// attached.
        /// </summary>
        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(Resources.PIDSetup_Title, Resources.PIDSetup_Description, "tab-Pid");

        /// <summary>
        /// Each read creates a new question whose items are projected lazily from the user unit
        /// settings. Each unit becomes a key/value pair of its Item cast to int (widened to the
        /// long key) and its display name; for example, a unit whose Item has integer value 3
        /// yields key 3 with that unit's name.
        /// </summary>
        public IMultipleChoiceQuestionModel UserUnitQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Question = Resources.PIDSetup_UserUnit_Question,
                    Items =
                        _userUnitSetting.UserUnits.Select(
                            x => new NullableKeyValuePair<long, string>((int)x.Item, x.Name)),
                    QuestionHelpId = "pidSetup_feedbackUnitType"
                };
            }
        }

        public IParameterContentModel PidFeedback
        {
            get
            {
                // The list is read at every access, so once the coordinator raises
                // PidFeedbackModels the rebuilt content reflects the new list.
                var models = _coordinator.PidFeedbackModels;

                return _parameterContentModelFactory.Build(models, Resources.PidSetup_PidFeedback_Title,
                    Resources.PidSetup_PidFeedback_Description, "pidSetup_pidFeedback");
            }
        }

        public IMultipleChoiceQuestionModel SetpointQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.PidSetup_Setpoint_Title,
                    Description = Resources.PidSetup_Setpoint_Description,
                    Question = Resources.PidSetup_Setpoint_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleHelpId = "pidSetup_pidReference",
                    QuestionHelpId = "pidSetup_pidReferenceQuestion"
                };
            }
        }

        public IParameterContentModel SetpointContent
        {
            get
            {
                // Rebuilt on each read from the coordinator's current setpoint models, and
                // refreshed when the coordinator reports SetpointModels.
                var models = _coordinator.SetpointModels;
                return _parameterContentModelFactory.Build(models, "", "","");
            }
        }

        public IIoParameterContentModel SetpointIoContent
        {
            get
            {
                // Wrapped through the IO factory instead of the parameter factory, and refreshed
                // through the SetpointIoModels notification.
                var models = _coordinator.SetpointIoModels;
                return _ioParameterContentModelFactory.CreateIoParameterContentModel(models, "", "","");
            }
        }

        /// <summary>
        /// Carries the PID gains title, description and help ids, with the shared yes/no items.
        /// </summary>
        public IMultipleChoiceQuestionModel DifferentialGainRequiredQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.PidSetup_PidGains_Title,
                    Description = Resources.PidSetup_PidGains_Description,
                    Question = Resources.PidSetup_PidGains_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleHelpId = "pidSetup_PidGains",
                        QuestionHelpId = "pidSetup_PidGainsQuestion"
                };
            }
        }

        /// <summary>
        /// The change handler above maps no coordinator name to this property.
        /// </summary>
        public IParameterContentModel PropIntGainContent
        {
            get
            {
                var models = _coordinator.PropIntGainModels;
                return _parameterContentModelFactory.Build(models, "","","");
            }
        }

        public IParameterContentModel DiffGainContent
        {
            get
            {
                var models = _coordinator.DiffGainModels;
                return _parameterContentModelFactory.Build(models, "", "","");
            }
        }

        /// <summary>
        /// Sets only a title help id; QuestionHelpId is not assigned here.
        /// </summary>
        public IMultipleChoiceQuestionModel PidErrorResponseInvertedQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.PidSetup_PidErrorResponse_Title,
                    Description = Resources.PidSetup_PidErrorResponse_Description,
                    Question = Resources.PidSetup_PidErrorResponse_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleHelpId = "pidSetup_PidErrorResponse"
                };
            }
        }

        /// <summary>
        /// Creates a new BitmapImage from an assembly-relative pack URI on every read; the legend
        /// and description are fixed text rather than resource strings.
        /// </summary>
        public IImageContentModel ErrorResponseNormalImage
        {
            get
            {
                return new ImageContentModel
                {
                    ImageLegend = "Normal error response example",
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseNormal.png")),
                    Description = "A pumping system with a pressure feedback device gives a high PID output with a low pressure, and a low PID output with high pressure. In this scenario when the feedback is above the setpoint the setpoint the motor reference will reduce down to the minimum. In order to wake the system the PID Feedback must be below the wake threshold."
                };
            }
        }

        public IImageContentModel ErrorResponseInvertedImage
        {
            get
            {
                return new ImageContentModel
                {
                    ImageLegend = "Inverted error response example",
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseInverted.png")),
                    Description = "A cooling system with a temperature feedback device gives a high PID output with a high temperature, and a low PID output with low temperature. In this scenario when the feedback is below the setpoint the motor reference will reduce down to the minimum. In order to wake the system the PID Feedback must be above the wake threshold."
                };
            }
        }

        /// <summary>
        /// Uses the same pidSetup_FixedFrequency help id as PidDisabledContent below.
        /// </summary>
        public IParameterContentModel FixedFrequencyOrSpeedContent
        {
            get
            {

                var models = _coordinator.FixedFrequencyOrSpeedModels;
                return _parameterContentModelFactory.Build(models, Resources.PidSetup_FixedSpeed_Title
                    , Resources.PidSetup_FixedSpeed_Description
                    , "pidSetup_FixedFrequency");
            }
        }

        /// <summary>
        /// Passes an empty title together with the fixed-speed application description, and draws
        /// its models from the coordinator's PID-disabled list.
        /// </summary>
        public IParameterContentModel PidDisabledContent
        {
            get
            {
                var models = _coordinator.PidDisabledModels;
                return _parameterContentModelFactory.Build(models, "", Resources.PidSetup_FixedSpeedApplication_Description
                    , "pidSetup_FixedFrequency");
            }
        }
    }
}
