namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Pid
{
    using System.ComponentModel;
    using Coordinators;
    using Factories;
    using FenveZa.GuidedSetup.Shared.ContextHelp;
    using FenveZa.GuidedSetup.Shared.Factories;
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Models.Io;
    using FenveZa.GuidedSetup.Shared.Models.Units;
    using global::Ninject.Extensions.Factory;
    using Parameters;
    using FenveZa.GuidedSetup.Shared.Repositories;
    using FenveZa.GuidedSetup.Shared.Services.ContentService;
    using SDK.Extensions.Controls.GuidedSetup.ContextHelp;
    using SDK.Extensions.Controls.GuidedSetup.Models;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using Common.Utils;
    using FenveZa.GuidedSetup.PumpAndFlow.Properties;
    using IParameterModel = SDK.Extensions.Controls.GuidedSetup.Models.IParameterModel;
    using SharedResources = FenveZa.GuidedSetup.Shared.Properties.Resources;

    /// <summary>
    /// PID Content Service
    /// </summary>
    public sealed class PidSetupContentService : ContentServiceBase, IPidSetupContentService
    {
        #region Fields
        private readonly IPidSetupCoordinator _coordinator;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IContentRepository _contentRepository;
        private readonly IUserUnitSelectionModelFactory _userUnitSelectionModelFactory;
        /// <summary>
        /// Every context help model built here carries this prefix, so help lookups for this page
        /// are resolved under the PID tab rather than under a shared or per-parameter context.
        /// </summary>
        private readonly string _helpContextPrefix = "tab-Pid";
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PidSetupContentService"/> class.
        /// </summary>
        /// <param name="coordinator">The coordinator.</param>
        /// <param name="userUnitSelectionModelFactory"></param>
        /// <param name="parameterContentModelFactory">The parameter content model factory.</param>
        /// <param name="ioParameterContentModelFactory">The IO parameter content model factory.</param>
        /// <param name="contentRepository">The content repository.</param>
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

            // The subscription keeps this service alive as long as the coordinator is, and it is
            // never removed. Content properties are rebuilt on each read, so forwarding the
            // coordinator's change is what makes bound views read them again.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        ///<summary>  
        /// Process updates to the individual parameters which are exposed to bindings in the PIDSetupData class, raise the  
        /// associated Pid parameter property change notifications, which triggers bindings with the ParameterView in the  
        /// view's XAML to be refreshed.  
        ///</summary>        
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each coordinator collection name maps to the content property built from it. A
            // renamed property on either side silently stops the view refreshing, because the
            // names are plain strings compared with Equals.
            if (Equals(e.PropertyName, "PidFeedbackModels"))
            {
                // The coordinator raises "PidFeedbackModels" and the matching content property is
                // PidFeedback, so the names differ and must be kept in step by hand.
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

            // Only these four collections are forwarded. PropIntGainModels, DiffGainModels,
            // FixedFrequencyOrSpeedModels, PidDisabledModels and PidFeedbackAnalogInputIoModels
            // changes do not refresh their content properties here.
            if (Equals(e.PropertyName, "PidFeedbackAnalogInputModeModels"))
            {
                RaisePropertyChanged("PidFeedbackAnalogInputMode");
            }
        }
        #endregion

        #region Properties
        
        ///<summary>  
        /// Get the title and description for the content in the view.  
        ///</summary>
        ///<return name="ParameterContentModel">DataModel with Title and Description Pid Setup</return>
        public IParameterContentModel TitleContent
        {
            get {
                // The help id equals the prefix, so the page title links to the tab-level help
                // entry itself.
                return _parameterContentModelFactory.Build(SharedResources.PIDSetup_Title,
                    SharedResources.PIDSetup_Description,
                    new ContextHelpModel() { ContextHelpId = "tab-Pid", ContextHelpPrefix = _helpContextPrefix });
            }
        }


        ///<summary>  
        /// Gets the Feedback Model to collect the Feedback Information.  
        ///</summary>
        ///<return name="UserUnitSelectionModel">DataModel for specify Feedback Units</return> 
        public IUserUnitSelectionModel UserUnitQuestion
        {
            get
            {
                // The same help model instance is passed twice to the factory, so both help
                // targets it takes point to the feedback unit type entry.
                var contextHelpModel = new ContextHelpModel() { ContextHelpId = "pidSetup_feedbackUnitType", ContextHelpPrefix = _helpContextPrefix };
                // Empty strings are passed for the first two text arguments. Only the question
                // text comes from resources.
                return _userUnitSelectionModelFactory.Build("", "", Resources.PIDSetup_UserUnit_Question, contextHelpModel, contextHelpModel);
            }
        }

        ///<summary>  
        /// Gets the IO Model to collect the PidFeedbackAnalogInput Information.  
        ///</summary>
        ///<return name="IIoParameterContentModel">DataModel for specify Feedback IO Parameter</return>       
        public IIoParameterContentModel PidFeedbackAnalogInputIo
        {
            get
            {
                // ToList takes a snapshot, so the prefix is applied to the models present at this
                // read. Every read builds a new content model.
                var pidFeedbackAnalogInputIoModels = _coordinator.PidFeedbackAnalogInputIoModels.ToList();
                // The prefix is applied before the list is handed to the factory, so the IO
                // content model receives models that already carry the PID help context.
                pidFeedbackAnalogInputIoModels.SetContextHelpPrefix(_helpContextPrefix);

                return
                    _ioParameterContentModelFactory.Build(pidFeedbackAnalogInputIoModels,
                    Resources.PidSetup_PidFeedbackInputIo_Title, Resources.PidSetup_PidFeedbackInputIo_Description, new ContextHelpModel() { ContextHelpId = "pidSetup_pidFeedbackInput", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        ///<summary>  
        /// Gets the pid feedback analog input mode parameter model to collect  
        /// the feedback information.  
        ///</summary>
        ///<return name="PidFeedbackAnalogInputMode">DataModel for specify Feedback Mode(unipolar/BiPolar) in Pid</return>   
        public IParameterContentModel PidFeedbackAnalogInputMode
        {
            get
            {
                // ToList takes a snapshot. An empty collection makes FirstOrDefault return null,
                // and the factory then receives an empty list with no caption or help set.
                var parameterModels = _coordinator.PidFeedbackAnalogInputModeModels.ToList();

                //Set the ContextHelp here. ParameterModels instantiated in base class and carries no context.
                var parameterModel = parameterModels.FirstOrDefault();

                // Only the first model gets the caption and help prefix. Any further models in the
                // collection are passed on unchanged.
                if (parameterModel != null)
                {
                    // The caption is overwritten on every read, replacing whatever caption the
                    // coordinator's model carried.
                    parameterModel.Caption = Resources.PidSetupCoordinator_PIDFeedbackAnalogInputMode_Caption;
                    parameterModel.SetContextHelpPrefix(_helpContextPrefix);
                }

                return _parameterContentModelFactory.Build(parameterModels);
            }
        }

        ///<summary>  
        /// Gets the feedback parameter model to collect the feedback information.  
        ///</summary>
        ///<return name="PidFeedback">DataModel for collecting Feedback Content for Pid</return>       
        public IParameterContentModel PidFeedback
        {
            get
            {
                // Snapshot of the coordinator models. Refreshed when the coordinator raises
                // "PidFeedbackModels", which is forwarded as "PidFeedback".
                var parameterModels = _coordinator.PidFeedbackModels.ToList();
                parameterModels.SetContextHelpPrefix(_helpContextPrefix);

                return
                    _parameterContentModelFactory.Build(parameterModels,
                SharedResources.PidSetup_PidFeedback_Title, Resources.PidSetup_PidFeedback_F600_Description, new ContextHelpModel() { ContextHelpId = "pidSetup_pidFeedback", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        ///<summary>  
        /// Gets the multiple choice pid question to collect the Pid setpoint content  
        ///</summary>
        ///<return name="SetpointQuestion">DataModel for collecting Setpoint Question</return>      
        public IMultipleChoiceQuestionModel SetpointQuestion
        {
            get
            {
                // A new question model is built on every read, so any state held on a previous
                // instance is not carried over. The yes/no items come from the shared repository.
                return new MultipleChoiceQuestionModel
                {
                    Title = SharedResources.PidSetup_PidReference_Title,
                    Description = Resources.PidSetup_Setpoint_Description,
                    Question = Resources.PidSetup_F600_PidReference_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel() { ContextHelpId = "pidSetup_pidReference", ContextHelpPrefix = _helpContextPrefix},
                    QuestionContextHelp = new ContextHelpModel() { ContextHelpId = "pidSetup_pidReferenceQuestion", ContextHelpPrefix = _helpContextPrefix}
                };
            }
        }

        ///<summary>  
        /// Gets the Setpoint parameter model to collect the setpoint information.  
        ///</summary>
        ///<return name="SetpointContent">DataModel for Setpoint analog parameter</return>      
        public IParameterContentModel SetpointContent
        {
            get
            {
                // Refreshed through the "SetpointModels" change forwarded as "SetpointContent".
                var setpointModels = _coordinator.SetpointModels.ToList();
                setpointModels.SetContextHelpPrefix(_helpContextPrefix);
                // Built without title, description or page-level help. Only the individual models
                // carry the help prefix.
                return _parameterContentModelFactory.Build(setpointModels);
            }
        }

        ///<summary>  
        /// Gets the Setpoint IO parameters to collect the PID IO information.  
        ///</summary>
        ///<return name="SetpointIoContent">DataModel for Setpoint IO Parameter</return>
        public IIoParameterContentModel SetpointIoContent
        {
            get
            {
                // Refreshed through the "SetpointIoModels" change forwarded as
                // "SetpointIoContent".
                var setpointIoModels = _coordinator.SetpointIoModels.ToList();
                setpointIoModels.SetContextHelpPrefix(_helpContextPrefix);
               // Uses the factory overload without title or help, unlike PidFeedbackAnalogInputIo,
               // which passes both.
               return _ioParameterContentModelFactory.Build(setpointIoModels);
            }
        }

        ///<summary>  
        /// Gets the multiple choice differential gain question content, according to the application IsDifferentialGainRequired property.  
        ///</summary>
        ///<return name="DifferentialGainRequiredQuestion">DataModel for Differential Gain Question</return>
        public IMultipleChoiceQuestionModel DifferentialGainRequiredQuestion
        {
            get
            {
                return new MultipleChoiceQuestionModel
                {
                    Title = SharedResources.PidSetup_PidGains_Title,
                    Description = SharedResources.PidSetup_PidGains_Description,
                    Question = SharedResources.PidSetup_PidGains_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel() { ContextHelpId = "pidSetup_PidGains", ContextHelpPrefix = _helpContextPrefix },
                    QuestionContextHelp = new ContextHelpModel() { ContextHelpId = "pidSetup_PidGainsQuestion", ContextHelpPrefix = _helpContextPrefix}
                };
            }
        }

        ///<summary>  
        /// Gets the Proportional and Integral Gain parameters to collect the PID Gain Content.  
        ///</summary>
        ///<return name="PropIntGainContent">DataModel for Tuning Parameters</return>      
        public IParameterContentModel PropIntGainContent
        {
            get
            {
                // Not listed in the change forwarding, so views pick up new models only when they
                // read this property again for another reason.
                var propIntGainModels = _coordinator.PropIntGainModels.ToList();
                propIntGainModels.SetContextHelpPrefix(_helpContextPrefix);
                return _parameterContentModelFactory.Build(propIntGainModels);
            }
        }

        ///<summary>  
        /// Gets the Differential Gain parameters to collect the PID Gain Content.  
        ///</summary>
        ///<return name="DiffGainContent">DataModel for Differential Gain Content</return>    
        public IParameterContentModel DiffGainContent
        {
            get
            {
                // Not listed in the change forwarding, so views pick up new models only when they
                // read this property again for another reason.
                var diffGainModels = _coordinator.DiffGainModels.ToList();
                diffGainModels.SetContextHelpPrefix(_helpContextPrefix);
                return _parameterContentModelFactory.Build(diffGainModels);
            }
        }

        ///<summary>  
        /// Gets the multiple choice error response question to collect the error response content  
        ///</summary>
        ///<return name="PidErrorResponseInvertedQuestion">DataModel for Error Response Inverted Question</return>  
        public IMultipleChoiceQuestionModel PidErrorResponseInvertedQuestion
        {
            get
            {
                // Unlike the other yes/no questions, no question-level help model is set here.
                // Only the title carries help.
                return new MultipleChoiceQuestionModel
                {
                    Title = SharedResources.PidSetup_PidErrorResponse_Title,
                    Description = SharedResources.PidSetup_PidErrorResponse_Description,
                    Question = SharedResources.PidSetup_PidErrorResponse_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelpModel() { ContextHelpId = "pidSetup_PidErrorResponse", ContextHelpPrefix = _helpContextPrefix}
                };
            }
        }


        ///<summary>  
        /// Gets the error response example normal image model to collect the error response content  
        ///</summary>
        ///<return name="ErrorResponseNormalImage">DataModel for Error Response Normal</return>  
        public IImageContentModel ErrorResponseNormalImage
        {
            get
            {
                // The legend and description are literal strings rather than resources, so they
                // are not localised with the rest of the page.
                return new ImageContentModel
                {
                    ImageLegend = "Normal error response example",
                    ImageDiagram = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri("/Assets/PidSetupErrorResponseNormal.png")),
                    Description = "A pumping system with a pressure feedback device gives a high PID output with a low pressure, and a low PID output with high pressure. In this scenario when the feedback is above the setpoint the setpoint the motor reference will reduce down to the minimum. In order to wake the system the PID Feedback must be below the wake threshold."
                };
            }
        }


        ///<summary>  
        /// Gets the error response example inverted image model to collect the error response content  
        ///</summary>
        ///<return name="ErrorResponseInvertedImage">DataModel for Error Response Inverted </return>  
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


        ///<summary>  
        /// Gets the parameter content model to collect the pid wake/sleep applicable fixed frequency or speed.  
        ///</summary>
        ///<return name="FixedFrequencyOrSpeedContent">DataModel for Fixed Frequency</return>      
        public IParameterContentModel FixedFrequencyOrSpeedContent
        {
            get
            {
                // Not listed in the change forwarding, so views pick up new models only when they
                // read this property again for another reason.
                var frequencyOrSpeedModels = _coordinator.FixedFrequencyOrSpeedModels.ToList();
                frequencyOrSpeedModels.SetContextHelpPrefix(_helpContextPrefix);

                return _parameterContentModelFactory.Build(frequencyOrSpeedModels,
                    Resources.PidSetup_FixedSpeed_Title,
                    Resources.PidSetup_FixedSpeed_Description,
                    new ContextHelpModel { ContextHelpId = "pidSetup_FixedFrequency", ContextHelpPrefix = _helpContextPrefix});
            }
        }

        ///<summary>  
        /// Gets the parameter content model to collect the pid wake/sleep applicable fixed frequency or speed.  
        ///</summary>
        ///<return name="PidDisabledContent">DataModel for Pid Disabled</return>    
        public IParameterContentModel PidDisabledContent
        {
            get
            {
                // Not listed in the change forwarding, so views pick up new models only when they
                // read this property again for another reason.
                var pidDisabledModels = _coordinator.PidDisabledModels.ToList();
                pidDisabledModels.SetContextHelpPrefix(_helpContextPrefix);
                // The title is left empty and the help id is shared with
                // FixedFrequencyOrSpeedContent, so both open the same help entry.
                return _parameterContentModelFactory.Build(pidDisabledModels, "",
                    Resources.PidSetup_FixedSpeedApplication_Description,
                    new ContextHelpModel { ContextHelpId = "pidSetup_FixedFrequency", ContextHelpPrefix = _helpContextPrefix });
            }
        }
        #endregion
    }
}
