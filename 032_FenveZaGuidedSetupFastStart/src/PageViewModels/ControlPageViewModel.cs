/*
 * Binds the control setup page to a control setup coordinator and a content service. The
 * constructor maps three question models from the content service into multiple choice question
 * view models. It seeds each answer from the coordinator and then subscribes, so later answer
 * changes are written back to the coordinator. Notices from the coordinator and the content
 * service are turned into this page's own property names so bound views refresh. Title and
 * reference configuration content are mapped again on every read, so they follow the content
 * service's current models.
 */
using AutoMapper;
using FenveZa.GuidedSetup.FastStart.Coordinators;
using FenveZa.GuidedSetup.FastStart.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;
using System;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels
{
    /// <summary>
    /// Represents a Control Setup view model
    /// </summary>
    public class ControlPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Supplies the question and content models that are mapped into view models. Its
        /// MotorSpeedControlQuestion notice is relayed by ContentServiceOnPropertyChanged.
        /// </summary>
        private readonly IControlSetupContentService _contentService;
        /// <summary>
        /// Holds the answers this page reads and writes. Its two applicability notices are relayed
        /// as this page's HardwareEnableSetupApplicable and RunPermitSetupApplicable.
        /// </summary>
        private readonly IControlSetupCoordinator _coordinator;
        private readonly IMapper _mapper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateService"> Page view model aggregate service </param>
        /// <param name="coordinator"> Control setup coordinator </param>
        /// <param name="contentService"> Control setup content service </param>
        /// <param name="mapper"> Automapper </param>
        public ControlPageViewModel(IPageViewModelAggregateService aggregateService,
            IControlSetupCoordinator coordinator, IControlSetupContentService contentService, IMapper mapper) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;

            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            // If the mapper returns null for a question, that question gets no seeded answer and
            // no handler, so the coordinator keeps its current value.
            var questionModel = _contentService.MotorSpeedControlQuestion;
            MotorSpeedControlQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(questionModel);
            if (MotorSpeedControlQuestionViewModel != null)
            {
                // The answer is seeded before subscribing. If the question view model raised
                // PropertyChanged for this assignment and the order were swapped, the handler
                // would write the same value straight back into the coordinator.
                MotorSpeedControlQuestionViewModel.SelectedValue = _coordinator.SelectedMotorSpeedControlConfiguration;
                MotorSpeedControlQuestionViewModel.PropertyChanged += RunControlContentViewModelOnPropertyChanged;
            }

            var hardwareEnableQuestionModel = _contentService.HardwareEnableQuestion;
            HardwareEnableQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(hardwareEnableQuestionModel);
            if (HardwareEnableQuestionViewModel != null)
            {
                // The same seed-then-subscribe order applies here, starting from the coordinator's
                // HardwareEnableEnabled.
                HardwareEnableQuestionViewModel.SelectedValue = _coordinator.HardwareEnableEnabled;
                HardwareEnableQuestionViewModel.PropertyChanged += HardwareEnableQuestionViewModelOnPropertyChanged;
            }

            var runPermitLockoutQuestionModel = _contentService.RunPermitQuestion;
            RunPermitQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(runPermitLockoutQuestionModel);
            if (RunPermitQuestionViewModel != null)
            {
                // The same seed-then-subscribe order applies here, starting from the coordinator's
                // RunPermitEnabled.
                RunPermitQuestionViewModel.SelectedValue = _coordinator.RunPermitEnabled;
                RunPermitQuestionViewModel.PropertyChanged += RunPermitQuestionViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Title content view model
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() =>
        {
            return _contentService.TitleContent;
        });

        public IParameterContentViewModel ReferenceConfigurationContentViewModel => GetParameterContentViewModel(() =>
        {
            return _contentService.ReferenceConfigurationContent;
        });

        /// <summary>
        /// Question
        /// </summary>
        public IMultipleChoiceQuestionViewModel MotorSpeedControlQuestionViewModel { get; }

        /// <summary>
        /// Setup applicable
        /// </summary>
        public bool HardwareEnableSetupApplicable => _coordinator.HardwareEnableSetupApplicable;

        /// <summary>
        /// Hardware enable question viewModel
        /// </summary>
        public IMultipleChoiceQuestionViewModel HardwareEnableQuestionViewModel { get; }


        /// <summary>
        /// Setup applicable
        /// </summary>
        public bool RunPermitSetupApplicable => _coordinator.RunPermitSetupApplicable;

        /// <summary>
        /// Run permit question viewModel
        /// </summary>
        public IMultipleChoiceQuestionViewModel RunPermitQuestionViewModel { get; } 

        /// <summary>
        /// Reacts to any property change on the question, not only SelectedValue, and copies the
        /// current answer into the coordinator.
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
        /// Writes the motor speed control answer into the coordinator's
        /// SelectedMotorSpeedControlConfiguration whenever the question raises any property change.
        /// </summary>
        private void RunControlContentViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _coordinator.SelectedMotorSpeedControlConfiguration = MotorSpeedControlQuestionViewModel.SelectedValue;
        }

        /// <summary>
        /// Only the two applicability flags are relayed. Any other coordinator change, such as an
        /// answer set from elsewhere, raises nothing on this page.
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

        /// <summary>
        /// Relays only the motor speed control question notice. Other content service changes raise
        /// nothing here.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IControlSetupContentService.MotorSpeedControlQuestion)))
            {
                RaisePropertyChanged(nameof(MotorSpeedControlQuestionViewModel));
            }
        }

        /// <summary>
        /// Runs the accessor and maps the returned model. Both content properties call this on
        /// every get, so each read maps again.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<Shared.Models.Content.IParameterContentModel> func)
        {
            var model = func.Invoke();
            var contentViewModel = _mapper.Map<IParameterContentViewModel>(model);
            return contentViewModel;
        }
    }
}
