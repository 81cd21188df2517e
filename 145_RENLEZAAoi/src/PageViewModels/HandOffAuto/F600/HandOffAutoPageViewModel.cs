/*
 * Drives the F600 hand/auto setup page by joining a coordinator, which holds setup flags and
 * applicability, with a content service, which supplies the content models AutoMapper turns into
 * view models. Three yes/no questions are mapped once at construction and seeded from coordinator
 * values. From then on, an answer changed in the view is written into the coordinator. Coordinator
 * changes to the watchdog and power-up flags are pushed back into their questions. Every other
 * content property is mapped afresh on each get, so the view sees new content only when this page
 * raises a change for that property.
 */
using System.ComponentModel;
using AutoMapper;
using RENLEZA.Aoi.Coordinators.HandOffAuto.F600;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.HandOffAuto.F600;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Content.ParameterInformation;
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.PageViewModels.HandOffAuto.F600
{
    /// <summary>
    /// Sealed page view model that stores only the three question view models; everything else is
    /// read through the coordinator or content service on demand.
    /// </summary>
    public sealed class HandOffAutoPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Read for the visibility flags and written whenever a question's answer changes, so it is
        /// the single holder of the chosen flag values.
        /// </summary>
        private readonly IHandOffAutoSetupCoordinator _coordinator;
        /// <summary>
        /// Source of every content model on this page; three of its change notifications are
        /// relayed under this page's property names.
        /// </summary>
        private readonly IHandOffAutoSetupContentService _contentService;
        /// <summary>
        /// Maps content models to view model interfaces; the constructor copes with it yielding
        /// null for a question, in which case that question gets no seeding and no handler.
        /// </summary>
        private readonly IMapper _mapper;

        public HandOffAutoPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IHandOffAutoSetupCoordinator coordinator,
            IHandOffAutoSetupContentService contentService, 
            IMapper mapper)
        : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            // Subscribed before the questions exist; the null checks in
            // CoordinatorOnPropertyChanged keep a notification from touching a question that is
            // absent.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            var handModeTimeoutQuestion = _contentService.HandModeTimeoutQuestion;
            // Mapped and stored once, unlike the getters below, so the handler attached at the
            // next step stays on the same instance the view binds to.
            HandModeTimeoutQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(handModeTimeoutQuestion);
            if (HandModeTimeoutQuestionViewModel != null)
            {
                // Seeded before the handler is attached, so this first assignment is not written
                // back into the coordinator.
                HandModeTimeoutQuestionViewModel.SelectedValue = coordinator.HandModeSelectionAutomaticallyTimesOut;
                HandModeTimeoutQuestionViewModel.PropertyChanged += HandModeTimeoutQuestionContentOnPropertyChanged;
            }

            var watchdogRequiredQuestion = _contentService.WatchdogRequiredQuestion;
            ControlWordWatchdogRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(watchdogRequiredQuestion);
            if (ControlWordWatchdogRequiredQuestionViewModel != null)
            {
                // Seeded from the coordinator before subscribing, for the same reason as the
                // timeout question.
                ControlWordWatchdogRequiredQuestionViewModel.SelectedValue = coordinator.IsControlWordWatchdogRequired;
                ControlWordWatchdogRequiredQuestionViewModel.PropertyChanged += ControlWordWatchdogQuestionOnPropertyChanged;
            }

            var powerUpInAutoQuestion = _contentService.PowerUpInAutoQuestion;
            PowerUpInAutoQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(powerUpInAutoQuestion);
            if (PowerUpInAutoQuestionViewModel != null)
            {
                // Same seed-then-subscribe order; this question's value is also pushed back from
                // the coordinator when IsPowerUpInAutoRequired changes.
                PowerUpInAutoQuestionViewModel.SelectedValue = coordinator.IsPowerUpInAutoRequired;
                PowerUpInAutoQuestionViewModel.PropertyChanged += PowerUpInAutoQuestionOnPropertyChanged;
            }
        }

        /// <summary>
        /// Builds a new view model from the current TitleContent on every get; nothing in this page
        /// raises a change for it.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.TitleContent); }
        }

        public IParameterContentViewModel SwitchingSelectionViewModel
        {
            get
            {
                // Mapped on each read; the content service's notifications for SwitchingSelection
                // are not relayed here.
                return GetParameterContentViewModel(
                    () => _contentService.SwitchingSelection);
            }
        }

        /// <summary>
        /// Passes the coordinator flag through; a "TerminalIoSetupApplicable" notification is
        /// re-raised under this name so the view reads it again.
        /// </summary>
        public bool TerminalConfigurationIoVisible
        {
            get { return _coordinator.TerminalIoSetupApplicable; }
        }

        public bool KeypadConfigurationVisible
        {
            get { return _coordinator.KeypadSetupApplicable; }
        }

        public IIoParameterContentViewModel TerminalConfigurationIoContent
        {
            get
            {
                // Refreshed in the view when the content service raises "HandAndAutoTerminalIo",
                // which is relayed as this property's name.
                return GetIoParameterContentViewModel(
                    () => _contentService.HandAndAutoTerminalIo);
            }
        }

        public IMultipleChoiceQuestionViewModel PowerUpInAutoQuestionViewModel { get; private set; }

        public bool RemoteControlInterfacesVisible
        {
            get { return _coordinator.RemoteControlInterfacesSetupApplicable; }
        }

        /// <summary>
        /// Despite its name, this follows the coordinator's WatchdogControlSetupApplicable flag and
        /// is relayed from that notification.
        /// </summary>
        public bool RemoteControlContentViewModelVisible
        {
            get { return _coordinator.WatchdogControlSetupApplicable; }
        }

        public IParameterContentViewModel RemoteControlContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(
                    () => _contentService.RemoteControlContent);
            }
        }

        public IParameterInformationContentViewModel CsaParameterContent
        {
            get
            {
                // Same model type as the other parameter content, but mapped to an information
                // view model instead.
                return GetParameterInformationContentViewModel(
                    () => _contentService.CsaContent);
            }
        }

        public IMultipleChoiceQuestionViewModel ControlWordWatchdogRequiredQuestionViewModel { get; private set; }

        public IParameterContentViewModel HandReferencesParameterContent
        {
            get
            {
                // Relayed from the content service's "HandReferencesContent" notification, so a
                // changed reference set reaches the view.
                return GetParameterContentViewModel(
                    () => _contentService.HandReferencesContent);
            }
        }

        public IMultipleChoiceQuestionViewModel HandModeTimeoutQuestionViewModel { get; private set; }

        public bool HandModeDigitalConfigurationVisible
        {
            get { return _coordinator.HandModeDigitalSetupApplicable; }
        }

        public IParameterContentViewModel HandModeDigitalContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(
                    () => _contentService.HandModeDigitalContent);
            }
        }

        public bool HandModeAnalogConfigurationVisible
        {
            get { return _coordinator.HandModeAnalogSetupApplicable; }
        }

        public IIoParameterContentViewModel HandModeAnalogInputIoContent
        {
            get
            {
                // Mapped on each read with no relayed notification of its own.
                return GetIoParameterContentViewModel(
                    () => _contentService.HandModeAnalogInputIo);
            }
        }

        public IParameterContentViewModel HandModeAnalogInputModeContentViewModel
        {
            get
            {
                // Refreshed when the content service raises "HandModeAnalogInputIoModeContent".
                return GetParameterContentViewModel(
                    () => _contentService.HandModeAnalogInputIoModeContent);
            }
        }

        public bool HandModeTimeoutControlVisible
        {
            get { return _coordinator.HandModeTimeoutSetupApplicable; }
        }

        public IParameterContentViewModel HandModeTimeoutParameterContent
        {
            get
            {
                return GetParameterContentViewModel(
                    () => _contentService.HandModeTimeoutContent);
            }
        }
        
        private IParameterInformationContentViewModel GetParameterInformationContentViewModel(
            System.Func<IParameterContentModel> func)
        {
            // The delegate runs at call time, so each getter maps whatever model the content
            // service holds at that moment.
            var model = func.Invoke();
            return _mapper.Map<IParameterInformationContentViewModel>(model);
        }

        private IParameterContentViewModel GetParameterContentViewModel(
            System.Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            // A new view model instance comes back on every call; callers do not cache it.
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        private IIoParameterContentViewModel GetIoParameterContentViewModel(
            System.Func<IIoParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IIoParameterContentViewModel>(model);
        }

        /// <summary>
        /// Only "SelectedValue" is acted on; any other property change on the question is ignored.
        /// </summary>
        private void HandModeTimeoutQuestionContentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // Reads the stored question instead of the sender; the handler is attached only
                // when that question was created, so it is not null here.
                _coordinator.HandModeSelectionAutomaticallyTimesOut = HandModeTimeoutQuestionViewModel.SelectedValue;
            }
        }

        private void ControlWordWatchdogQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // Writing the coordinator can raise "IsControlWordWatchdogRequired", which assigns
                // the same value back to this question.
                _coordinator.IsControlWordWatchdogRequired = ControlWordWatchdogRequiredQuestionViewModel.SelectedValue;
            }
        }

        private void PowerUpInAutoQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // As with the watchdog question, the coordinator's notification for this flag
                // feeds the value back into the question.
                _coordinator.IsPowerUpInAutoRequired = PowerUpInAutoQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// Translates coordinator property names into this page's names; for example,
        /// "HandModeAnalogSetupApplicable" raises "HandModeAnalogConfigurationVisible", and the
        /// view then re-reads that getter. Each name matches at most one branch.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "TerminalIoSetupApplicable"))
            {
                RaisePropertyChanged("TerminalConfigurationIoVisible");
            }
            if (Equals(e.PropertyName, "KeypadSetupApplicable"))
            {
                RaisePropertyChanged("KeypadConfigurationVisible");
            }
            if (Equals(e.PropertyName, "RemoteControlInterfacesSetupApplicable"))
            {
                RaisePropertyChanged("RemoteControlInterfacesVisible");
            }
            if (Equals(e.PropertyName, "WatchdogControlSetupApplicable"))
            {
                RaisePropertyChanged("RemoteControlContentViewModelVisible");
            }
            if (Equals(e.PropertyName, "HandModeDigitalSetupApplicable"))
            {
                RaisePropertyChanged("HandModeDigitalConfigurationVisible");
            }
            if (Equals(e.PropertyName, "HandModeAnalogSetupApplicable"))
            {
                RaisePropertyChanged("HandModeAnalogConfigurationVisible");
            }
            if (Equals(e.PropertyName, "HandModeTimeoutSetupApplicable"))
            {
                RaisePropertyChanged("HandModeTimeoutControlVisible");
            }
            // Setting SelectedValue raises the question's own change handler, which writes the
            // same value back into the coordinator; this stops only if the coordinator raises
            // nothing when the value is unchanged. Nothing is pushed to a question that was not
            // created.
            if (Equals(e.PropertyName, "IsControlWordWatchdogRequired") && ControlWordWatchdogRequiredQuestionViewModel != null)
            {
                // Copies the coordinator's current flag into the question the view binds to.
                ControlWordWatchdogRequiredQuestionViewModel.SelectedValue = _coordinator.IsControlWordWatchdogRequired;
            }
            if (Equals(e.PropertyName, "IsPowerUpInAutoRequired") && PowerUpInAutoQuestionViewModel != null)
            {
                PowerUpInAutoQuestionViewModel.SelectedValue = _coordinator.IsPowerUpInAutoRequired;
            }
        }

        /// <summary>
        /// Only three content service properties are relayed here; the rest are picked up only when
        /// the view reads their getters again.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "HandAndAutoTerminalIo"))
            {
                RaisePropertyChanged("TerminalConfigurationIoContent");
            }
            if (Equals(e.PropertyName, "HandReferencesContent"))
            {
                RaisePropertyChanged("HandReferencesParameterContent");
            }
            if (Equals(e.PropertyName, "HandModeAnalogInputIoModeContent"))
            {
                RaisePropertyChanged("HandModeAnalogInputModeContentViewModel");
            }
        }
    }
}
