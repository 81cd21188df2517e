/*
 * Exposes the auto-and-manual control page to its view: visibility flags, content view models, two
 * multiple-choice questions and a status list, all derived from a coordinator and a content
 * service. Visibility flags are read live from the coordinator, and content view models are mapped
 * from the content service on every read. The change handlers therefore only relay notifications
 * under this class's own property names. The watchdog and run-delay questions write their
 * selections into the coordinator, and the watchdog value also flows back from the coordinator
 * into its question.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using AutoMapper;
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.SDK.Extensions.Controls.Devices;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Services.ContentService;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    public sealed class AutoAndManualPageViewModel : PageViewModelBase
    {
        private readonly IAutoAndManualCoordinator _coordinator;
        private readonly IAutoAndManualContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IConnectDevice _connectDevice;

        /// <summary>
        /// Subscribes to content-service and coordinator change events, then maps the two question
        /// contents into question view models and links each one to its coordinator flag.
        /// </summary>
        public AutoAndManualPageViewModel(IPageViewModelAggregateService aggregateService,
            IAutoAndManualCoordinator coordinator, IAutoAndManualContentService contentService, IMapper mapper, IConnectDevice connectDevice) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            _connectDevice = connectDevice;

            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            var question = _contentService.ControlWordWatchdogRequiredQuestion;
            // The mapper may return null when no question content exists. Every use below is
            // guarded, the coordinator handler that writes SelectedValue back included.
            ControlWordWatchdogRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(question);
            if (ControlWordWatchdogRequiredQuestionViewModel != null)
            {
                // The question is seeded with the coordinator's current value before its handler
                // is attached. This assignment therefore does not write the same value straight
                // back to the coordinator.
                ControlWordWatchdogRequiredQuestionViewModel.SelectedValue = coordinator.IsControlWordWatchdogRequired;
                // Removing before adding keeps this handler attached at most once.
                ControlWordWatchdogRequiredQuestionViewModel.PropertyChanged -=
                    ControlWordWatchdogQuestionOnPropertyChanged;
                ControlWordWatchdogRequiredQuestionViewModel.PropertyChanged +=
                    ControlWordWatchdogQuestionOnPropertyChanged;
            }

            // Built the same way as the watchdog question. A null mapping result leaves the
            // run-delay question absent and unlinked to the coordinator.
            var runDelayQuestion = _contentService.RunDelayRequiredQuestion;
            RunDelayRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(runDelayQuestion);
            if (RunDelayRequiredQuestionViewModel != null)
            {
                RunDelayRequiredQuestionViewModel.SelectedValue = coordinator.IsRunDelayRequired;
                RunDelayRequiredQuestionViewModel.PropertyChanged -= RunDelayQuestionOnPropertyChanged;
                RunDelayRequiredQuestionViewModel.PropertyChanged += RunDelayQuestionOnPropertyChanged;
            }
        }

        /// <summary>
        /// Only the word-monitoring content is relayed, under the view-model property that maps it;
        /// other content-service changes raise nothing here. The coordinator handler relays the
        /// same property when its word-monitoring models change.
        /// </summary>
        void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IAutoAndManualContentService.AutoAndManualWordMonitoringContent)))
            {
                RaisePropertyChanged(nameof(AutoAndManualWordMonitoringContentViewModel));
            }
        }

        #region Visible

        /// <summary>
        /// Each flag is read from the coordinator when the binding asks for it.
        /// CoordinatorOnPropertyChanged raises the matching name so bindings read it again.
        /// </summary>
        public bool TerminalConfigurationIoVisible => _coordinator.TerminalIoSetupApplicable;
        public bool KeypadConfigurationVisible => _coordinator.KeypadSetupApplicable;
        public bool ControlWordWatchdogTimeoutVisible => _coordinator.ControlWordWatchdogSetupApplicable;
        public bool ControlWordWatchdogViewModelVisible => _coordinator.ControlWordWatchdogControlSetupApplicable;
        public bool RunDelayViewModelVisible => _coordinator.RunDelayControlSetupApplicable;
        public bool AutoPresetReferenceViewModelVisible => _coordinator.AutoPresetReferenceApplicable;
        public bool AutoAnalogReferenceViewModelVisible => _coordinator.AutoAnalogReferenceApplicable;
        public bool ManualPresetReferenceViewModelVisible => _coordinator.ManualPresetReferenceApplicable;
        public bool ManualAnalogReferenceViewModelVisible => _coordinator.ManualAnalogReferenceApplicable;

        #endregion

        /// <summary>
        /// Translates coordinator property names into this class's property names, with one
        /// independent check per pair. For example, a change of ManualAnalogReferenceApplicable
        /// raises ManualAnalogReferenceViewModelVisible, and an unmatched name raises nothing.
        /// Changes to the model collections raise the content view model built from the related
        /// content, so the view maps it again.
        /// </summary>
        void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.TerminalIoSetupApplicable)))
            {
                RaisePropertyChanged(nameof(TerminalConfigurationIoVisible));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.KeypadSetupApplicable)))
            {
                RaisePropertyChanged(nameof(KeypadConfigurationVisible));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.ControlWordWatchdogSetupApplicable)))
            {
                RaisePropertyChanged(nameof(ControlWordWatchdogTimeoutVisible));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.ControlWordWatchdogControlSetupApplicable)))
            {
                RaisePropertyChanged(nameof(ControlWordWatchdogViewModelVisible));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.RunDelayControlSetupApplicable)))
            {
                RaisePropertyChanged(nameof(RunDelayViewModelVisible));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.AutoPresetReferenceApplicable)))
            {
                RaisePropertyChanged(nameof(AutoPresetReferenceViewModelVisible));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.AutoAnalogReferenceApplicable)))
            {
                RaisePropertyChanged(nameof(AutoAnalogReferenceViewModelVisible));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.ManualPresetReferenceApplicable)))
            {
                RaisePropertyChanged(nameof(ManualPresetReferenceViewModelVisible));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.ManualAnalogReferenceApplicable)))
            {
                RaisePropertyChanged(nameof(ManualAnalogReferenceViewModelVisible));
            }
            // Value-monitoring content is relayed only from here, while word-monitoring content is
            // also relayed by the content-service handler.
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.AutoAndManualValueMonitoringModels)))
            {
                RaisePropertyChanged(nameof(AutoAndManualValueMonitoringContentViewModel));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.AutoAndManualWordMonitoringModels)))
            {
                RaisePropertyChanged(nameof(AutoAndManualWordMonitoringContentViewModel));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.AutoAndManualTerminalIoModels)))
            {
                RaisePropertyChanged(nameof(AutoAndManualTerminalConfigurationContentViewModel));
            }
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.NotStopTerminalIoModels)))
            {
                RaisePropertyChanged(nameof(NotStopTerminalConfigurationContentViewModel));
            }
            // This pushes the coordinator's value back into the question. The question then raises
            // SelectedValue, which writes the same value to the coordinator again. The loop stops
            // only if the coordinator raises no notification for an unchanged value. As in the
            // constructor, a null question is skipped. Run-delay changes on the coordinator are not
            // mirrored back here.
            if (Equals(e.PropertyName, nameof(IAutoAndManualCoordinator.IsControlWordWatchdogRequired))
                && ControlWordWatchdogRequiredQuestionViewModel != null)
            {
                ControlWordWatchdogRequiredQuestionViewModel.SelectedValue =
                    _coordinator.IsControlWordWatchdogRequired;
            }
        }
        #region ViewModels

        #region Content ViewModels

        /// <summary>
        /// Each content property maps the content service's current model on every read through the
        /// helpers below. A raised change is therefore enough for a binding to pick up new content.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);
        public IParameterContentViewModel ControlInputModeContentViewModel => GetParameterContentViewModel(() => _contentService.ControlInputModeContent);
        public IParameterContentViewModel KeypadConfigurationContentViewModel => GetParameterContentViewModel(() => _contentService.KeypadConfigurationContent);
        public IIoParameterContentViewModel AutoAndManualTerminalConfigurationContentViewModel => GetIoParameterContentViewModel(() => _contentService.AutoAndManualTerminalIoContent);
        public IIoParameterContentViewModel NotStopTerminalConfigurationContentViewModel => GetIoParameterContentViewModel(() => _contentService.NotStopTerminalIoContent);
        public IParameterContentViewModel ControlWordWatchdogTimeoutContentViewModel => GetParameterContentViewModel(() => _contentService.ControlWordWatchdogTimeoutContent);
        public IParameterContentViewModel RunDelayContentViewModel => GetParameterContentViewModel(() => _contentService.RunDelayContent);
        public IParameterContentViewModel MinMaxReferenceContentViewModel => GetParameterContentViewModel(() => _contentService.MinMaxReferenceContent);
        public IParameterContentViewModel AutoModeReferenceSelectContentViewModel => GetParameterContentViewModel(() => _contentService.AutoModeReferenceSelectContent);
        public IIoParameterContentViewModel AutoModeAnalogReferenceContentViewModel => GetIoParameterContentViewModel(() => _contentService.AutoModeAnalogReferenceContent);
        public IParameterContentViewModel AutoModePresetReferenceContentViewModel => GetParameterContentViewModel(() => _contentService.AutoModePresetReferenceContent);
        public IParameterContentViewModel ManualModeReferenceSelectContentViewModel => GetParameterContentViewModel(() => _contentService.ManualModeReferenceSelectContent);
        public IIoParameterContentViewModel ManualModeAnalogReferenceContentViewModel => GetIoParameterContentViewModel(() => _contentService.ManualModeAnalogReferenceContent);
        public IParameterContentViewModel ManualModePresetReferenceContentViewModel => GetParameterContentViewModel(() => _contentService.ManualModePresetReferenceContent);
        public IParameterContentViewModel MonitoringTitleContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringTitleContent);
        /// <summary>
        /// Rebuilt on every read, with one node per parameter in the bool-monitoring content. Each
        /// node is keyed by parameter name and holds a function that returns true. The nodes are
        /// passed with the connected device and a green brush. Two parameters with the same name
        /// make Dictionary.Add throw ArgumentException.
        /// </summary>
        public StatusList AutoAndManualBoolIndicationStatusList
        {
            get
            {
                var statusListNodes = new Dictionary<string, Func<bool>>();
                foreach (var parameterModel in _contentService.AutoAndManualBoolMonitoringContent.Parameters)
                {
                    statusListNodes.Add(parameterModel.Name, () => true);
                }
                return new StatusList(_connectDevice, statusListNodes, new SolidColorBrush(Colors.Green));
            }
        }
        public IParameterContentViewModel AutoAndManualValueMonitoringContentViewModel => GetParameterContentViewModel(() => _contentService.AutoAndManualValueMonitoringContent);

        public IParameterContentViewModel AutoAndManualWordMonitoringContentViewModel => GetParameterContentViewModel(() => _contentService.AutoAndManualWordMonitoringContent);

        #endregion

        #region Question ViewModels - Single View

        public IMultipleChoiceQuestionViewModel ControlWordWatchdogRequiredQuestionViewModel { get; }
        /// <summary>
        /// Copies the question's selection into the coordinator whenever SelectedValue changes. It
        /// reads the property rather than the sender, and changes to other property names are
        /// ignored.
        /// </summary>
        void ControlWordWatchdogQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsControlWordWatchdogRequired = ControlWordWatchdogRequiredQuestionViewModel.SelectedValue;
            }
        }
        /// <summary>
        /// Set once in the constructor, like the watchdog question, and null when the mapper
        /// produced nothing.
        /// </summary>
        public IMultipleChoiceQuestionViewModel RunDelayRequiredQuestionViewModel { get; }

        /// <summary>
        /// Same copy as the watchdog handler, writing IsRunDelayRequired.
        /// </summary>
        void RunDelayQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsRunDelayRequired = RunDelayRequiredQuestionViewModel.SelectedValue;
            }
        }

        #endregion
        #region Mappers

        /// <summary>
        /// The content is fetched through the delegate only when the property is read, so each call
        /// maps whatever model the content service holds at that moment.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        /// <summary>
        /// Same as GetParameterContentViewModel, for the IO-parameter content and view-model types.
        /// </summary>
        private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IIoParameterContentViewModel>(model);
        }

        #endregion
        #endregion
    }
}
