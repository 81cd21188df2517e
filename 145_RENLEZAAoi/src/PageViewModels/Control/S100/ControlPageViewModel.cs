/*
 * Page view model for the control setup page that links three multiple-choice questions to a
 * control setup coordinator. Each question view model is mapped once from the content service and
 * seeded from the coordinator's current value. After that, any of its property changes writes its
 * SelectedValue back into the coordinator. Coordinator and content-service notifications are
 * translated into this view model's own property names so bindings refresh.
 */
using System.ComponentModel;
using AutoMapper;
using RENLEZA.Aoi.Coordinators.S100;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.S100;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.PageViewModels.Control.S100
{
    public class ControlPageViewModel: PageViewModelBase
    {
        private readonly IControlSetupContentService _contentService;
        private readonly IControlSetupCoordinator _coordinator;
        private readonly IMapper _mapper;

        public ControlPageViewModel(IPageViewModelAggregateService aggregateService,
            IControlSetupCoordinator coordinator,
            IControlSetupContentService contentService, IMapper mapper):base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            // Coordinator changes reach the view only through the two applicability flags handled
            // in CoordinatorOnPropertyChanged.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            IMultipleChoiceQuestionModel motorSpeedControlQuestionModel = _contentService.MotorSpeedControlQuestion;
            // The result is checked for null, and a null question gets no seed value and no
            // handler.
            MotorSpeedControlQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(motorSpeedControlQuestionModel);
            if(MotorSpeedControlQuestionViewModel != null)
            {
                // Seeding before the handler is attached keeps this first assignment from being
                // written straight back to the coordinator.
                MotorSpeedControlQuestionViewModel.SelectedValue = _coordinator.SelectedMotorSpeedControlConfiguration;
                MotorSpeedControlQuestionViewModel.PropertyChanged += RunControlContentViewModelOnPropertyChanged;
            }
            

            IMultipleChoiceQuestionModel hardwareEnableQuestionModel = _contentService.HardwareEnableQuestion;
            HardwareEnableQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(hardwareEnableQuestionModel);
            if(HardwareEnableQuestionViewModel != null)
            {
                HardwareEnableQuestionViewModel.SelectedValue = _coordinator.HardwareEnableEnabled;
                HardwareEnableQuestionViewModel.PropertyChanged += HardwareEnableQuestionViewModelOnPropertyChanged;
            }

            IMultipleChoiceQuestionModel runPermitQuestionModel = _contentService.RunPermitQuestion;
            RunPermitQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(runPermitQuestionModel);
            if(RunPermitQuestionViewModel != null)
            {
                RunPermitQuestionViewModel.SelectedValue = _coordinator.RunPermitEnabled;
                RunPermitQuestionViewModel.PropertyChanged += RunPermitQuestionViewModelOnPropertyChanged;
            }
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                // The title and reference texts are mapped again on each read, so they track the
                // content service's current models.
                return GetParameterContentViewModel(() => _contentService.TitleContent);
            }
        }

        public IParameterContentViewModel ReferenceConfigurationContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.ReferenceConfigurationContent);
            }
        }

        public IMultipleChoiceQuestionViewModel MotorSpeedControlQuestionViewModel { get; }

        /// <summary>
        /// The applicability flags are read live from the coordinator, and their change
        /// notifications come through CoordinatorOnPropertyChanged.
        /// </summary>
        public bool HardwareEnableSetupApplicable => _coordinator.HardwareEnableSetupApplicable;
        public IMultipleChoiceQuestionViewModel HardwareEnableQuestionViewModel { get; }

        public bool RunPermitSetupApplicable => _coordinator.RunPermitSetupApplicable;
        public IMultipleChoiceQuestionViewModel RunPermitQuestionViewModel { get; }

        /// <summary>
        /// Runs on any property change of the run-permit question, not just SelectedValue, and
        /// copies the current selection to the coordinator.
        /// </summary>
        private void RunPermitQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _coordinator.RunPermitEnabled = RunPermitQuestionViewModel.SelectedValue;
        }

        private void HardwareEnableQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _coordinator.HardwareEnableEnabled = HardwareEnableQuestionViewModel.SelectedValue;
        }

        /// <summary>
        /// Attached to MotorSpeedControlQuestionViewModel, this handler copies its selection into
        /// the coordinator's motor speed control configuration.
        /// </summary>
        private void RunControlContentViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _coordinator.SelectedMotorSpeedControlConfiguration = MotorSpeedControlQuestionViewModel.SelectedValue;
        }

        /// <summary>
        /// The two checks are independent, so one notification raises at most one of the two flags.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IControlSetupCoordinator.HardwareEnableSetupApplicable)))
            {
                RaisePropertyChanged(nameof(HardwareEnableSetupApplicable));
            }
            if (Equals(e.PropertyName, nameof(IControlSetupCoordinator.RunPermitSetupApplicable)))
            {
                RaisePropertyChanged(nameof(RunPermitSetupApplicable));
            }
        }

        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This asks bindings to re-read MotorSpeedControlQuestionViewModel, a get-only
            // property assigned once in the constructor.
            if(Equals(e.PropertyName, nameof(IControlSetupContentService.MotorSpeedControlQuestion)))
            {
                RaisePropertyChanged(nameof(MotorSpeedControlQuestionViewModel));
            }
        }

        /// <summary>
        /// Shared by the content properties, this calls the supplied accessor at read time and maps
        /// the model it returns.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
