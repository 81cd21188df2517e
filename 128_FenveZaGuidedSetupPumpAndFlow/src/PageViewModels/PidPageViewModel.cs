/*
 * Backs the process control loop page by turning content service models into view models with
 * AutoMapper. It also connects four multiple-choice questions to the objects that hold their
 * answers. Each question is mapped once in the constructor and seeded from the user unit setting
 * or the coordinator, and from then on every SelectedValue change is pushed back. Notifications
 * from the coordinator and the content service are relayed under this page's property names.
 * Content properties are mapped again on every read, so a binding that rereads one after a relayed
 * notification gets a new view model built from the service's current model.
 */
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Pid;
using FenveZa.GuidedSetup.Shared.Settings.UserUnit;
using System;
using System.ComponentModel;
using System.Linq;
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Configuration;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
    /// <summary>
    /// Page for process control loop setup: user units, setpoints, differential gain, error
    /// response direction and fixed frequency or speed content.
    /// </summary>
    public sealed class PidPageViewModel : PageViewModelBase
    {
        private readonly IPidSetupCoordinator _coordinator;
        private readonly IPidSetupContentService _contentService;
        private readonly IUserUnitSetting _userUnitSetting;
        private readonly IMapper _mapper;
        private readonly IPumpConfiguration _pumpConfiguration;

        public PidPageViewModel(IPageViewModelAggregateService aggregateService, 
                                IPidSetupCoordinator coordinator, 
                                IPidSetupContentService contentService, 
                                IUserUnitSetting userUnitSetting,
                                IMapper mapper,
                                IPumpConfiguration pumpConfiguration)
            : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _userUnitSetting = userUnitSetting;
            _mapper = mapper;
            _pumpConfiguration = pumpConfiguration;
            // The service handlers are never unsubscribed, so the services keep this page alive.
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            // If mapping gives null, the question property stays null and nothing is seeded or
            // subscribed. The other three questions use the same guard.
            var userUnitQuestionModel = _contentService.UserUnitQuestion;
            // The mapped question is stored once and, unlike the content properties, never
            // remapped. This keeps the handler attached below on the same instance the view binds
            // to.
            UserUnitQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(userUnitQuestionModel);
            if (UserUnitQuestionViewModel != null)
            {
                // The question value is the user unit enum's integer value; the handler below
                // converts back the same way.
                UserUnitQuestionViewModel.SelectedValue = (int)userUnitSetting.UserUnitSelected.Key;
                UserUnitQuestionViewModel.PropertyChanged += UserUnitQuestionViewModelOnPropertyChanged;
            }

            var setpointMultipleChoiceQuestionModel = _contentService.SetpointQuestion;
            SetpointQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(setpointMultipleChoiceQuestionModel);
            if (SetpointQuestionViewModel != null)
            {
                // Seeded before the handler is attached, so this initial value is not echoed back
                // to the coordinator.
                SetpointQuestionViewModel.SelectedValue = coordinator.IsMoreThanOneSetpointRequired;
                SetpointQuestionViewModel.PropertyChanged += SetpointQuestionContentOnPropertyChanged;
            }

            var differentialGainRequiredQuestionModel = _contentService.DifferentialGainRequiredQuestion;
            DiffGainsQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(differentialGainRequiredQuestionModel);
            if (DiffGainsQuestionViewModel != null)
            {
                DiffGainsQuestionViewModel.SelectedValue = coordinator.IsDifferentialGainRequired;
                DiffGainsQuestionViewModel.PropertyChanged += DifferentialGainsViewModelOnPropertyChanged;
            }

            var pidErrorResponseInvertedQuestionModel = _contentService.PidErrorResponseInvertedQuestion;
            ErrorResponseInvertedQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(pidErrorResponseInvertedQuestionModel);
            if (ErrorResponseInvertedQuestionViewModel != null)
            {
                ErrorResponseInvertedQuestionViewModel.SelectedValue = coordinator.PidErrorResponseInverted;
                ErrorResponseInvertedQuestionViewModel.PropertyChanged += ErrorResponseViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Relays coordinator flags under this page's property names; only
        /// IsFixedFrequencyOrSpeedApplication keeps the same name on both sides.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as plain strings, so a renamed coordinator property would
            // silently stop being relayed.
            if (Equals(e.PropertyName, "SetpointIoSetupApplicable"))
            {
                RaisePropertyChanged("SetpointIoContentVisible");
            }
            if (Equals(e.PropertyName, "DiffGainSetupApplicable"))
            {
                RaisePropertyChanged("DiffGainsContentVisible");
            }
            if (Equals(e.PropertyName, "IsFixedFrequencyOrSpeedApplication"))
            {
                RaisePropertyChanged("IsFixedFrequencyOrSpeedApplication");
            }
        }

        /// <summary>
        /// SetpointContent and SetpointIoContent are forwarded under the same name, and PidFeedback
        /// is forwarded as PidFeedbackContentViewModel.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these three service properties are relayed. TitleContent, PropIntGainContent,
            // DiffGainContent, FixedFrequencyOrSpeedContent and PidDisabledContent raise nothing
            // on this page.
            if (Equals(e.PropertyName, "PidFeedback"))
            {
                RaisePropertyChanged("PidFeedbackContentViewModel");
            }
            if (Equals(e.PropertyName, "SetpointContent"))
            {
                RaisePropertyChanged("SetpointContent");
            }
            if (Equals(e.PropertyName, "SetpointIoContent"))
            {
                RaisePropertyChanged("SetpointIoContent");
            }
        }

        /// <summary>
        /// Each read maps a new view model from the title content the service holds at that moment.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.TitleContent); }
        }

        /// <summary>
        /// Set only in the constructor; it stays null if mapping the service's user unit question
        /// gives null.
        /// </summary>
        public IMultipleChoiceQuestionViewModel UserUnitQuestionViewModel { get; private set; }

        public IParameterContentViewModel PidFeedbackContentViewModel
        {
            // Exposed under a different name from the service's PidFeedback property, which is why
            // the relay translates the name.
            get { return GetParameterContentViewModel(() => _contentService.PidFeedback); }
        }

        public IParameterContentViewModel SetpointContent
        {
            get { return GetParameterContentViewModel(() => _contentService.SetpointContent); }
        }

        public bool SetpointIoContentVisible
        {
            // Read from the coordinator on every access. Bindings learn of changes through the
            // SetpointIoSetupApplicable relay.
            get { return _coordinator.SetpointIoSetupApplicable; }
        }

        /// <summary>
        /// The IO content is passed through unmapped, as in the hand/off/auto page.
        /// </summary>
        public IIoParameterContentModel SetpointIoContent
        {
            get { return GetIoParameterContentViewModel(() => _contentService.SetpointIoContent); }
        }

        public IMultipleChoiceQuestionViewModel DiffGainsQuestionViewModel { get; private set; }

        /// <summary>
        /// No handler relays a change for this content. A binding reads it when first evaluated and
        /// again only if it rereads for some other reason.
        /// </summary>
        public IParameterContentViewModel PropIntGainContent
        {
            get { return GetParameterContentViewModel(() => _contentService.PropIntGainContent); }
        }

        public bool DiffGainsContentVisible
        {
            // Read from the coordinator on every access. Bindings learn of changes through the
            // DiffGainSetupApplicable relay.
            get { return _coordinator.DiffGainSetupApplicable; }
        }

        public IParameterContentViewModel DiffGainsContent
        {
            get { return GetParameterContentViewModel(() => _contentService.DiffGainContent); }
        }

        public IMultipleChoiceQuestionViewModel SetpointQuestionViewModel { get; private set; }


        private void UserUnitQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Equals on boxed numbers also compares their types, so the int key is widened to long
            // before the test. A boxed int 3 would never equal a long 3.
            if (Equals(e.PropertyName, "SelectedValue"))
            {

                // The selected value is compared against each unit's enum value cast through int
                // to long. Single throws if no unit, or more than one unit, has that value, so
                // every question choice must match exactly one unit.
                _userUnitSetting.UserUnitSelected =
                    _userUnitSetting.UserUnits.Single(x=> Equals((long)(int)x.Key, UserUnitQuestionViewModel.SelectedValue));
            }
        }

        private void SetpointQuestionContentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // Each new selection is written straight to the coordinator's
                // IsMoreThanOneSetpointRequired; this page keeps no copy.
                _coordinator.IsMoreThanOneSetpointRequired = SetpointQuestionViewModel.SelectedValue;
            }
        }

        private void DifferentialGainsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // Forwarded in the same way to the coordinator's IsDifferentialGainRequired.
                _coordinator.IsDifferentialGainRequired = DiffGainsQuestionViewModel.SelectedValue;
            }
        }

        public IMultipleChoiceQuestionViewModel ErrorResponseInvertedQuestionViewModel { get; private set; }

        private void ErrorResponseViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // Forwarded in the same way to the coordinator's PidErrorResponseInverted.
                _coordinator.PidErrorResponseInverted = ErrorResponseInvertedQuestionViewModel.SelectedValue;
            }
        }

        public IParameterContentViewModel FixedFrequencyOrSpeedContent
        {
            // Like PropIntGainContent, this content has no relay, so a new service model is seen
            // only when the binding rereads.
            get { return GetParameterContentViewModel(() => _contentService.FixedFrequencyOrSpeedContent); }
        }

        public bool IsFixedFrequencyOrSpeedApplication
        {
            // Relayed under the same name, so a coordinator change reaches bindings of this
            // property.
            get { return _coordinator.IsFixedFrequencyOrSpeedApplication; }
        }

        /// <summary>
        /// A new image view model is mapped on each read; no change notification is raised for
        /// either image.
        /// </summary>
        public IImageContentViewModel NormalResponseImageContentViewModel
        {
            get
            {
                var errorResponseNormalImage = _contentService.ErrorResponseNormalImage;
                return _mapper.Map<IImageContentViewModel>(errorResponseNormalImage);
            }
        }

        public IImageContentViewModel InverseResponseImageContentViewModel
        {
            get
            {
                var errorResponseInvertedImage = _contentService.ErrorResponseInvertedImage;
                // Mapped the same way as the normal-response image, from the inverted image model.
                return _mapper.Map<IImageContentViewModel>(errorResponseInvertedImage);
            }
        }

        /// <summary>
        /// The delegate delays the service read until the getter runs, so each call maps whatever
        /// model the service holds at that moment.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(model);
        }

        private IIoParameterContentModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
        {
            return func.Invoke();
        }

        public IParameterContentViewModel PidDisabledContent
        {
            // Mapped on every read like the other content properties, and no handler raises a
            // change for it.
            get { return GetParameterContentViewModel(() => _contentService.PidDisabledContent); }
        }

        /// <summary>
        /// No handler raises a change for this property, so its value is read only when the binding
        /// is first evaluated.
        /// </summary>
        public bool FixedFrequencyOrSpeedContentVisible
        {
            get { return _coordinator.FixedFrequencyOrSpeedConfigApplicable; }
        }
    }
}
