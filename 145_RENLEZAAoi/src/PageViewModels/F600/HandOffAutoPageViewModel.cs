/*
 * Backs the hand-off-auto setup page. It takes content models from a content service, maps them
 * into view models with AutoMapper, and reads visibility flags from a setup coordinator. Two
 * multiple-choice questions are mapped once in the constructor, seeded from the coordinator, and
 * then write user selections back to it. Change notifications from the coordinator and the content
 * service are raised again under this page's own property names so that bindings refresh. Content
 * properties are fetched and mapped again on every read rather than cached.
 */
using System;
using System.ComponentModel;
using AutoMapper;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.F600;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.ViewModels.Content.ParameterInformation;

namespace RENLEZA.Aoi.PageViewModels.F600
{
    public sealed class HandOffAutoPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// The coordinator holds the page's answers and applicability flags, and this class both
        /// reads them and writes them from the question handlers.
        /// </summary>
        private readonly IHandOffAutoSetupCoordinator _coordinator;
        private readonly IHandOffAutoSetupContentService _contentService;
        private readonly IMapper _mapper;

        public HandOffAutoPageViewModel(IPageViewModelAggregateService aggregateService, 
                                        IHandOffAutoSetupCoordinator coordinator, 
                                        IHandOffAutoSetupContentService contentService,
                                        IMapper mapper) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            // These subscriptions relay coordinator and content service changes to the bound view
            // through the handlers at the end of the class.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            var haveTimeoutQuestionModel = _contentService.HandModeTimeoutQuestion;
            // If mapping yields no view model, the question stays null and is neither seeded nor
            // linked to the coordinator.
            HandModeTimeoutQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(haveTimeoutQuestionModel);
            if (HandModeTimeoutQuestionViewModel != null)
            {
                // The value is seeded before the handler is attached, so this first assignment is
                // not written back to the coordinator.
                HandModeTimeoutQuestionViewModel.SelectedValue = coordinator.HandModeSelectionAutomaticallyTimesOut;
                HandModeTimeoutQuestionViewModel.PropertyChanged += HandModeTimeoutQuestionContentOnPropertyChanged;
            }

            var watchdogMultipleChoiceQuestionModel = _contentService.WatchdogRequiredQuestion;
            ControlWordWatchdogRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(watchdogMultipleChoiceQuestionModel);
            if (ControlWordWatchdogRequiredQuestionViewModel != null)
            {
                // This has the same seed-then-subscribe order as the timeout question, and the
                // coordinator handler also pushes later coordinator changes back into this
                // question.
                ControlWordWatchdogRequiredQuestionViewModel.SelectedValue = coordinator.IsControlWordWatchdogRequired;
                ControlWordWatchdogRequiredQuestionViewModel.PropertyChanged += ControlWordWatchdogQuestionOnPropertyChanged;
            }
        }

        /// <summary>
        /// Each read asks the content service for its current model and maps it, so a replaced
        /// model is picked up the next time the binding reads this property.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.TitleContent); }
        }

        public IParameterContentViewModel SwitchingSelectionViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.SwitchingSelection); }
        }

        /// <summary>
        /// Visibility flags pass straight through to the coordinator, and
        /// CoordinatorOnPropertyChanged raises the matching page property name when the underlying
        /// flag changes.
        /// </summary>
        public bool TerminalConfigurationIoVisible
        {
            get { return _coordinator.TerminalIoSetupApplicable; }
        }

        /// <summary>
        /// The IO content is returned as the raw model, not mapped, because
        /// GetIoParameterContentViewModel only invokes the delegate.
        /// </summary>
        public IIoParameterContentModel TerminalConfigurationIoContent
        {
            get { return GetIoParameterContentViewModel(() => _contentService.HandAndAutoTerminalIo); }
        }

        public bool RemoteControlInterfacesVisible
        {
            get { return _coordinator.RemoteControlInterfacesSetupApplicable; }
        }

        /// <summary>
        /// This flag is driven by the coordinator's WatchdogControlSetupApplicable, not by the
        /// remote control interfaces flag above.
        /// </summary>
        public bool RemoteControlContentViewModelVisible
        {
            get { return _coordinator.WatchdogControlSetupApplicable; }
        }
        public IParameterContentViewModel RemoteControlContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.RemoteControl); }
        }

        /// <summary>
        /// This property maps to the parameter information view model type instead of the plain
        /// parameter content type used by the other content properties.
        /// </summary>
        public IParameterInformationContentViewModel CsaParameterContent
        {
            get { return GetParameterInformationContentViewModel(() => _contentService.CsaContent); }
        }

        /// <summary>
        /// Set only in the constructor, and null when the watchdog question model maps to nothing.
        /// </summary>
        public IMultipleChoiceQuestionViewModel ControlWordWatchdogRequiredQuestionViewModel { get; private set; }

        public IParameterContentViewModel HandReferencesParameterContent
        {
            get { return GetParameterContentViewModel(() => _contentService.HandReferences); }
        }

        public IMultipleChoiceQuestionViewModel HandModeTimeoutQuestionViewModel { get; private set; }

        public bool HandModeTimeoutControlVisible
        {
            get { return _coordinator.HandModeTimeoutSetupApplicable; }
        }

        public IParameterContentViewModel HandModeTimeoutParameterContent
        {
            get { return GetParameterContentViewModel(() => _contentService.HandModeTimeout); }
        }

        /// <summary>
        /// Calls the delegate at read time, so the model is the one the content service holds now,
        /// and maps it to an information content view model.
        /// </summary>
        private IParameterInformationContentViewModel GetParameterInformationContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IParameterInformationContentViewModel>(model);
        }

        /// <summary>
        /// Shared by the plain content properties: it fetches the model lazily through the delegate
        /// and maps it on every call.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        /// <summary>
        /// Keeps the same delegate shape as the mapping helpers but returns the IO model as is.
        /// </summary>
        private IIoParameterContentModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
        {
            return func.Invoke();
        }

        /// <summary>
        /// Only SelectedValue changes are acted on, and the question's current value is copied into
        /// the coordinator's timeout setting.
        /// </summary>
        private void HandModeTimeoutQuestionContentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                _coordinator.HandModeSelectionAutomaticallyTimesOut = HandModeTimeoutQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// Copies the watchdog answer to the coordinator, and the coordinator handler can then echo
        /// the change back into this question.
        /// </summary>
        private void ControlWordWatchdogQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                _coordinator.IsControlWordWatchdogRequired = ControlWordWatchdogRequiredQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// The checks are independent ifs, so each coordinator property name is tested and mapped
        /// to the page property whose binding must refresh.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "TerminalIoSetupApplicable"))
            {
                RaisePropertyChanged("TerminalConfigurationIoVisible");
            }
            if (Equals(e.PropertyName, "RemoteControlInterfacesSetupApplicable"))
            {
                RaisePropertyChanged("RemoteControlInterfacesVisible");
            }
            if (Equals(e.PropertyName, "WatchdogControlSetupApplicable"))
            {
                RaisePropertyChanged("RemoteControlContentViewModelVisible");
            }
            if (Equals(e.PropertyName, "HandModeTimeoutSetupApplicable"))
            {
                RaisePropertyChanged("HandModeTimeoutControlVisible");
            }
            if (Equals(e.PropertyName, "IsControlWordWatchdogRequired"))
            {
                // Pushes a coordinator-side change back into the question. Nothing is pushed if the
                // watchdog question view model was never created. A
                // loop with the question handler is avoided only if setting an equal SelectedValue
                // raises no change.
                if (ControlWordWatchdogRequiredQuestionViewModel != null)
                {
                    ControlWordWatchdogRequiredQuestionViewModel.SelectedValue = _coordinator.IsControlWordWatchdogRequired;
                }
            }
        }

        /// <summary>
        /// Only these two content changes are relayed, so bindings to the other content properties
        /// refresh only when the view reads them again.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "HandAndAutoTerminalIo"))
            {
                RaisePropertyChanged("TerminalConfigurationIoContent");
            }
            if (Equals(e.PropertyName, "HandReferences"))
            {
                RaisePropertyChanged("HandReferencesParameterContent");
            }
        }
    }
}
