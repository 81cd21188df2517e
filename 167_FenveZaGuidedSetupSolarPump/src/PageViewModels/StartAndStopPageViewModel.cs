/*
 * Presents the start and stop setup page. Content models from the content service are mapped
 * through AutoMapper into the view models the page binds to. Four yes/no questions (pre-sleep
 * boost, tank level high switch, no flow switch and timer scheduling input) are seeded from the
 * coordinator and write each changed answer back to it. Coordinator notifications are relayed as
 * PropertyChanged for this page's visibility and content properties, which read the coordinator or
 * remap content on every get. A monitoring status list is also built against the connected device
 * from the parameters listed in the monitoring bits content.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.Devices;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    /// <summary>
    /// Start And Stop page view model
    /// </summary>
    public sealed class StartAndStopPageViewModel : PageViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Holds the answers and applicability flags. Its PropertyChanged events decide which
        /// properties of this view model are re-announced to the view.
        /// </summary>
        private readonly IStartAndStopCoordinator _coordinator;
        private readonly IStartAndStopContentService _contentService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Used only to construct StartAndStopBoolIndicationStatusList.
        /// </summary>
        private readonly IConnectDevice _connectDevice;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public StartAndStopPageViewModel(IPageViewModelAggregateService aggregateService,
                                         IStartAndStopCoordinator coordinator,
                                         IStartAndStopContentService contentService,
                                         IMapper mapper,
                                         IConnectDevice connectDevice) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            _connectDevice = connectDevice;

            // Removing the handler before adding it means the coordinator holds at most one
            // subscription of this handler.
            _coordinator.PropertyChanged -= CoordinatorOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            // Wake and sleep pre sleep boost question
            WakeAndSleepPreSleepBoostRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.WakeAndSleepPreSleepBoostRequiredQuestion);
            // The mapper can return null when no question content exists. In that case the
            // property stays null and no handler is attached; the three questions below follow the
            // same pattern.
            if (WakeAndSleepPreSleepBoostRequiredQuestionViewModel != null)
            {
                // The answer is seeded from the coordinator before the handler is attached, so
                // this first assignment is not written back to the coordinator.
                WakeAndSleepPreSleepBoostRequiredQuestionViewModel.SelectedValue = coordinator.IsWakeAndSleepPreSleepRequired;

                WakeAndSleepPreSleepBoostRequiredQuestionViewModel.PropertyChanged -= WakeAndSleepPreSleepBoostQuestionOnPropertyChanged;
                WakeAndSleepPreSleepBoostRequiredQuestionViewModel.PropertyChanged += WakeAndSleepPreSleepBoostQuestionOnPropertyChanged;
            }

            // Tank level high switch question
            TankLevelHighSwitchRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.TankLevelHighSwitchRequiredQuestion);
            if (TankLevelHighSwitchRequiredQuestionViewModel != null)
            {
                TankLevelHighSwitchRequiredQuestionViewModel.SelectedValue = coordinator.IsTankLevelHighSwitchRequired;

                TankLevelHighSwitchRequiredQuestionViewModel.PropertyChanged -= TankLevelHighSwitchQuestionOnPropertyChanged;
                TankLevelHighSwitchRequiredQuestionViewModel.PropertyChanged += TankLevelHighSwitchQuestionOnPropertyChanged;
            }

            // No flow switch question
            NoFlowSwitchRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.NoFlowSwitchRequiredQuestion);
            if (NoFlowSwitchRequiredQuestionViewModel != null)
            {
                NoFlowSwitchRequiredQuestionViewModel.SelectedValue = coordinator.IsNoFlowSwitchRequired;

                NoFlowSwitchRequiredQuestionViewModel.PropertyChanged -= NoFlowSwitchQuestionOnPropertyChanged;
                NoFlowSwitchRequiredQuestionViewModel.PropertyChanged += NoFlowSwitchQuestionOnPropertyChanged;
            }

            // Timer scheduling input question
            TimerSchedulingInputRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.TimerSchedulingInputRequiredQuestion);
            if (TimerSchedulingInputRequiredQuestionViewModel != null)
            {
                TimerSchedulingInputRequiredQuestionViewModel.SelectedValue = coordinator.IsTimerSchedulingInputRequired;

                TimerSchedulingInputRequiredQuestionViewModel.PropertyChanged -= TimerSchedulingInputQuestionOnPropertyChanged;
                TimerSchedulingInputRequiredQuestionViewModel.PropertyChanged += TimerSchedulingInputQuestionOnPropertyChanged;
            }
        }

        #endregion

        #region Feature Visibility

        /// <summary>
        /// Negates the coordinator flag: the result is true when PIDDisabledSwitchFeatureOff is
        /// false. No case in CoordinatorOnPropertyChanged re-announces this property.
        /// </summary>
        public bool HasPIDDisabledSwitchFeatureOff => !_coordinator.PIDDisabledSwitchFeatureOff;

        /// <summary>
        /// Also negated: the result is true when NoFlowInPipeFillSwitchFeatureApplicable is false.
        /// It is re-announced when the coordinator reports that property.
        /// </summary>
        public bool HasNoFlowInPipeFillSwitchFeatureVisible => !_coordinator.NoFlowInPipeFillSwitchFeatureApplicable;

        public bool PipeFillContentVisible => _coordinator.PipeFillContentApplicable;

        #endregion

        #region WakeAndSleepPreSleepBoostRequired Question

        public IMultipleChoiceQuestionViewModel WakeAndSleepPreSleepBoostRequiredQuestionViewModel { get; }

        private void WakeAndSleepPreSleepBoostQuestionOnPropertyChanged(object sender,
                                                                        System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a SelectedValue change is forwarded. Other property notifications from the
            // question are ignored.
            if (Equals(e.PropertyName, nameof(WakeAndSleepPreSleepBoostRequiredQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsWakeAndSleepPreSleepRequired = WakeAndSleepPreSleepBoostRequiredQuestionViewModel.SelectedValue;
            }
        }

        #endregion

        #region TankLevelHighSwitch Question

        public IMultipleChoiceQuestionViewModel TankLevelHighSwitchRequiredQuestionViewModel { get; }

        private void TankLevelHighSwitchQuestionOnPropertyChanged(object sender,
                                                                  System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copies the tank level high switch answer into the coordinator whenever the
            // question's SelectedValue changes.
            if (Equals(e.PropertyName, nameof(TankLevelHighSwitchRequiredQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsTankLevelHighSwitchRequired = TankLevelHighSwitchRequiredQuestionViewModel.SelectedValue;
            }
        }

        #endregion

        #region NoFlowSwitch Question

        public IMultipleChoiceQuestionViewModel NoFlowSwitchRequiredQuestionViewModel { get; }

        private void NoFlowSwitchQuestionOnPropertyChanged(object sender,
                                                           System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copies the no flow switch answer into the coordinator whenever the question's
            // SelectedValue changes.
            if (Equals(e.PropertyName, nameof(NoFlowSwitchRequiredQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsNoFlowSwitchRequired = NoFlowSwitchRequiredQuestionViewModel.SelectedValue;
            }
        }

        #endregion

        #region TimerSchedulingInput Question

        public IMultipleChoiceQuestionViewModel TimerSchedulingInputRequiredQuestionViewModel { get; }

        private void TimerSchedulingInputQuestionOnPropertyChanged(object sender,
                                                                   System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Copies the timer scheduling input answer into the coordinator whenever the
            // question's SelectedValue changes.
            if (Equals(e.PropertyName, nameof(TimerSchedulingInputRequiredQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsTimerSchedulingInputRequired = TimerSchedulingInputRequiredQuestionViewModel.SelectedValue;
            }
        }

        #endregion

        #region Private Methods

        private void CoordinatorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every case only re-announces a property of this view model. Unlike the PID page, no
            // question answer is pushed back from the coordinator here. Names with no case fall
            // through the switch and are ignored.
            switch (e.PropertyName)
            {
                // The four ControlSetupApplicable flags each map to the matching ViewModelVisible
                // property, which reads the same flag straight from the coordinator.
                case nameof(IStartAndStopCoordinator.WakeAndSleepPreSleepControlSetupApplicable):
                    RaisePropertyChanged(nameof(WakeAndSleepPreSleepViewModelVisible));
                    break;

                case nameof(IStartAndStopCoordinator.TankLevelHighSwitchControlSetupApplicable):
                    RaisePropertyChanged(nameof(TankLevelHighSwitchViewModelVisible));
                    break;

                case nameof(IStartAndStopCoordinator.NoFlowSwitchControlSetupApplicable):
                    RaisePropertyChanged(nameof(NoFlowSwitchViewModelVisible));
                    break;

                case nameof(IStartAndStopCoordinator.TimerSchedulingInputControlSetupApplicable):
                    RaisePropertyChanged(nameof(TimerSchedulingInputViewModelVisible));
                    break;

                // HasNoFlowInPipeFillSwitchFeatureVisible is the negation of this flag. Announcing
                // the change lets the view re-read the inverted value.
                case nameof(IStartAndStopCoordinator.NoFlowInPipeFillSwitchFeatureApplicable):
                    RaisePropertyChanged(nameof(HasNoFlowInPipeFillSwitchFeatureVisible));
                    break;

                case nameof(IStartAndStopCoordinator.PipeFillContentApplicable):
                    RaisePropertyChanged(nameof(PipeFillContentVisible));
                    break;

                // A change to the coordinator's content model collections re-announces the content
                // view model built from them. The getter then remaps from the content service on
                // the next read.
                case nameof(IStartAndStopCoordinator.StartAndStopMonitoringContentModels):
                    RaisePropertyChanged(nameof(StartAndStopMonitoringContentViewModel));
                    break;

                // The IO content view models (flow switch, tank level high switch, timer
                // scheduling input) are each re-announced when their coordinator model collection
                // changes.
                case nameof(IStartAndStopCoordinator.FlowSwitchIoContentModels):
                    RaisePropertyChanged(nameof(FlowSwitchIoContentViewModel));
                    break;

                case nameof(IStartAndStopCoordinator.TankLevelHighSwitchIoContentModels):
                    RaisePropertyChanged(nameof(TankLevelHighSwitchIoContentViewModel));
                    break;

                case nameof(IStartAndStopCoordinator.TimerSchedulingInputIoContentModels):
                    RaisePropertyChanged(nameof(TimerSchedulingInputIoContentViewModel));
                    break;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Refreshed through the WakeAndSleepPreSleepControlSetupApplicable case in
        /// CoordinatorOnPropertyChanged.
        /// </summary>
        public bool WakeAndSleepPreSleepViewModelVisible => _coordinator.WakeAndSleepPreSleepControlSetupApplicable;

        public bool TankLevelHighSwitchViewModelVisible => _coordinator.TankLevelHighSwitchControlSetupApplicable;

        public bool NoFlowSwitchViewModelVisible => _coordinator.NoFlowSwitchControlSetupApplicable;

        public bool TimerSchedulingInputViewModelVisible => _coordinator.TimerSchedulingInputControlSetupApplicable;

        /// <summary>
        /// Each content property maps afresh on every get, so a re-read after a notification picks
        /// up the content service's current value.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

        public IParameterContentViewModel WakeAndSleepContentViewModel => GetParameterContentViewModel(() => _contentService.WakeAndSleepContent);

        public IParameterContentViewModel WakeAndSleepPreSleepContentViewModel => GetParameterContentViewModel(() => _contentService.WakeAndSleepPreSleepContent);

        public IParameterContentViewModel PipeFillModeContentViewModel => GetParameterContentViewModel(() => _contentService.PipeFillModeContent);

        public IParameterContentViewModel PipeFillContentViewModel => GetParameterContentViewModel(() => _contentService.PipeFillContent);

        public IIoParameterContentViewModel FlowSwitchIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.FlowSwitchIoContent);

        /// <summary>
        /// Takes its content from the content service's NoFlowSwitchContent.
        /// </summary>
        public IParameterContentViewModel FlowSwitchContentViewModel => GetParameterContentViewModel(() => _contentService.NoFlowSwitchContent);

        public IParameterContentViewModel TankLevelHighSwitchContentViewModel => GetParameterContentViewModel(() => _contentService.TankLevelHighSwitchContent);

        public IIoParameterContentViewModel TankLevelHighSwitchIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.TankLevelHighSwitchIoContent);

        public IIoParameterContentViewModel TimerSchedulingInputIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.TimerSchedulingInputIoContent);

        public IParameterContentViewModel MonitoringTitleContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringTitleContent);

        /// <summary>
        /// Builds a new StatusList on every read. It has one entry per parameter in
        /// StartAndStopMonitoringBitsContent.Parameters, keyed by the parameter's Name. For
        /// example, parameters named A and B give a dictionary of A and B, each mapped to a
        /// function returning true. A repeated Name makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public StatusList StartAndStopBoolIndicationStatusList
        {
            get
            {
                var parameterFuncs = new Dictionary<string, Func<bool>>();

                foreach (var parameterModel in _contentService.StartAndStopMonitoringBitsContent.Parameters)
                {
                    // Each entry's function returns the constant true and does not depend on the
                    // parameter model.
                    parameterFuncs.Add(parameterModel.Name, () => true);
                }

                // A new green brush is created on each read, together with the connected device
                // and the name-to-function map.
                return new StatusList(_connectDevice, parameterFuncs, new SolidColorBrush(Colors.Green));
            }
        }

        public IParameterContentViewModel StartAndStopMonitoringContentViewModel => GetParameterContentViewModel(() => _contentService.StartAndStopMonitoringContent);

        #endregion

        #region Helper Methods

        /// <summary>
        /// Gets the parameter content view model
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            // The delegate defers the content service read until the property is accessed, so the
            // mapped result reflects the content at that moment.
            var parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        /// <summary>
        /// Gets the io parameter content view model
        /// </summary>
        private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
        {
            // Same as above, but maps to IIoParameterContentViewModel for content that carries IO
            // details.
            var parameterContentModel = func.Invoke();
            return _mapper.Map<IIoParameterContentViewModel>(parameterContentModel);
        }

        #endregion
    }
}
