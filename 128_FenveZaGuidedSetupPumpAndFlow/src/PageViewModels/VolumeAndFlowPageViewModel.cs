/*
 * Links the volume and flow page to its content service and coordinator. The constructor
 * subscribes to both, then maps four multiple-choice questions. The flow meter and low flow stop
 * questions are first seeded with the coordinator's answers and only then get handlers that write
 * later answers back. Every content view model is mapped again from the service on each read. The
 * switch raises the matching visibility flag when the coordinator changes an applicability flag,
 * and content service changes are raised again under the matching ViewModel name.
 */
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using System;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
    /// <summary>
    /// Volume and flow page: the flow meter and low flow stop questions write their answers to the
    /// coordinator, and each content view model is rebuilt when its content changes.
    /// </summary>
    public sealed class VolumeAndFlowPageViewModel : PageViewModelBase
    {
        private readonly IVolumeAndFlowSetupContentService _contentService;
        private readonly IVolumeAndFlowSetupCoordinator _coordinator;
        private readonly IMapper _mapper;

        public VolumeAndFlowPageViewModel(IPageViewModelAggregateService aggregateService,
                                          IVolumeAndFlowSetupContentService contentService,
                                          IVolumeAndFlowSetupCoordinator coordinator,
                                          IMapper mapper)
            : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator = coordinator;
            _mapper = mapper;

            // These subscriptions come before the question view models are assigned, so an event
            // raised during construction only re-raises names and never touches the questions.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            FlowMeterFittedQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.FlowMeterFittedQuestion);
            // The mapper may return null when the service gives no question. The property then
            // stays null, no handler is attached, and no answer reaches the coordinator.
            if (FlowMeterFittedQuestionViewModel != null)
            {
                // Seeding happens before the handler is attached on the next line, so this initial
                // SelectedValue is not written back to the coordinator.
                FlowMeterFittedQuestionViewModel.SelectedValue = coordinator.IsAFlowMeterFitted;
                FlowMeterFittedQuestionViewModel.PropertyChanged += FlowMeterFittedQuestionViewModelOnPropertyChanged;
            }

            LowFlowStopQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.LowFlowStopQuestion);
            if (LowFlowStopQuestionViewModel != null)
            {
                LowFlowStopQuestionViewModel.SelectedValue = coordinator.IsLowFlowDetectionRequired;
                LowFlowStopQuestionViewModel.PropertyChanged += LowFlowStopQuestionViewModelOnPropertyChanged;
            }

            // These two unit questions are mapped but get no handler here, so nothing in this
            // class passes their selections to the coordinator.
            FlowScalingUnitQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.FlowScalingUnitQuestion);
            VolumeScalingUnitQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.VolumeScalingUnitQuestion);
        }

        /// <summary>
        /// Maps through the helper at call time, so each read reflects the content service's
        /// current TitleContent.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

        public IMultipleChoiceQuestionViewModel FlowMeterFittedQuestionViewModel { get; }

        public IMultipleChoiceQuestionViewModel LowFlowStopQuestionViewModel { get; }

        public IMultipleChoiceQuestionViewModel FlowScalingUnitQuestionViewModel { get; }

        public IMultipleChoiceQuestionViewModel VolumeScalingUnitQuestionViewModel { get; }

        /// <summary>
        /// Mapped directly and not through GetParameterContentViewModel, because the target is the
        /// IO view model type.
        /// </summary>
        public IIoParameterContentViewModel FlowMeterIoContentViewModel => _mapper.Map<IIoParameterContentViewModel>(_contentService.FlowMeterIoContent);

        public IParameterContentViewModel ScalingContentViewModel => GetParameterContentViewModel(() => _contentService.ScalingContent);

        public IParameterContentViewModel FlowScalingContentViewModel => GetParameterContentViewModel(() => _contentService.FlowScalingContent);

        public IParameterContentViewModel VolumeScalingContentViewModel => GetParameterContentViewModel(() => _contentService.VolumeScalingContent);

        public IParameterContentViewModel LowFlowStopContentViewModel => GetParameterContentViewModel(() => _contentService.LowFlowStopContent);

        public IParameterContentViewModel FlowMeterTypeContentViewModel => GetParameterContentViewModel(() => _contentService.FlowMeterTypeContent);

        /// <summary>
        /// Returned exactly as the content service holds it, without a call to the mapper.
        /// </summary>
        public IParameterContentViewModel FlowMeterAnalogInputModeContentViewModel => _contentService.FlowMeterAnalogInputModeContent;

        public IParameterContentViewModel VolumeScalingAnalogMinMaxContentViewModel => GetParameterContentViewModel(() => _contentService.VolumeScalingAnalogMinMaxContent);

        public IParameterContentViewModel VolumeScalingAnalogTimeBaseContentViewModel => GetParameterContentViewModel(() => _contentService.VolumeScalingAnalogTimeBaseContent);

        public bool FlowMeterConfigurationVisible => _coordinator.FlowMeterConfigurationApplicable;

        public bool LowFlowDetectionConfigurationVisible => _coordinator.LowFlowDetectionConfigurationApplicable;

        public bool FlowMeterTypeSelectionVisible => _coordinator.FlowMeterTypeSelectionApplicable;

        public bool VolumeScalingUnitSetupVisible => _coordinator.VolumeScalingUnitSetupApplicable;

        public bool FlowMeterAnalogConfigurationVisible => _coordinator.FlowMeterAnalogConfigurationApplicable;

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names with no case here are ignored, so only these five coordinator flags cause a
            // visibility update.
            switch (e.PropertyName)
            {
                case nameof(IVolumeAndFlowSetupCoordinator.FlowMeterConfigurationApplicable):
                    RaisePropertyChanged(nameof(FlowMeterConfigurationVisible));
                    break;
                case nameof(IVolumeAndFlowSetupCoordinator.LowFlowDetectionConfigurationApplicable):
                    RaisePropertyChanged(nameof(LowFlowDetectionConfigurationVisible));
                    break;
                case nameof(IVolumeAndFlowSetupCoordinator.FlowMeterTypeSelectionApplicable):
                    RaisePropertyChanged(nameof(FlowMeterTypeSelectionVisible));
                    break;
                case nameof(IVolumeAndFlowSetupCoordinator.VolumeScalingUnitSetupApplicable):
                    RaisePropertyChanged(nameof(VolumeScalingUnitSetupVisible));
                    break;
                case nameof(IVolumeAndFlowSetupCoordinator.FlowMeterAnalogConfigurationApplicable):
                    RaisePropertyChanged(nameof(FlowMeterAnalogConfigurationVisible));
                    break;
            }
        }

        /// <summary>
        /// Content properties are forwarded under the view model property of the same name plus ViewModel.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Example: a change of "FlowScalingContent" is raised as
            // "FlowScalingContentViewModel", so the bound getter maps fresh content.
            // "FlowMeterFittedQuestion" becomes "FlowMeterFittedQuestionViewModel", which is
            // get-only and set in the constructor, so the view reads the same instance again. A
            // null name raises just "ViewModel".
            RaisePropertyChanged(e.PropertyName + "ViewModel");
        }

        private void FlowMeterFittedQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The string literal must match the question view model's property name exactly,
            // because any other change is ignored.
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // Reads the answer from the stored property, not from the sender, so the value
                // that reaches the coordinator is the current selection.
                _coordinator.IsAFlowMeterFitted = FlowMeterFittedQuestionViewModel.SelectedValue;
            }
        }

        private void LowFlowStopQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                _coordinator.IsLowFlowDetectionRequired = LowFlowStopQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// The content is fetched through the delegate only when this is called, so every getter
        /// that uses it maps the service's current value.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
