/*
 * Gives the pump-cleaning wizard page its content view models, visibility flags, three yes/no
 * questions and a status list of monitored bits. The questions are built once in the constructor
 * through MapQuestion, each bound to one coordinator value by a read and a write delegate. The
 * other values are read through from the coordinator or the content service on each access.
 * Coordinator change notices are forwarded under this page's property names so the view refreshes
 * the affected parts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    /// <summary>
    /// Wizard page for pump cleaning: whether cleaning is wanted, whether the pump may run
    /// backwards, the manual clean input, cleaning at time intervals, the cleaning profile and
    /// monitoring. The three yes/no questions are kept in step with the coordinator.
    /// </summary>
    public sealed class PumpCleaningPageViewModel : PageViewModelBase
    {
        private readonly IPumpCleaningCoordinator _coordinator;
        private readonly IPumpCleaningContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IConnectDevice _connectDevice;

        public PumpCleaningPageViewModel(IPageViewModelAggregateService aggregateService,
            IPumpCleaningCoordinator coordinator, IPumpCleaningContentService contentService, IMapper mapper, IConnectDevice connectDevice) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            _connectDevice = connectDevice;

            // Removing before adding leaves exactly one handler of this page on the coordinator.
            _coordinator.PropertyChanged -= CoordinatorOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            // Each question gets a getter and a setter for its own coordinator value, so one
            // helper serves all three. A question whose mapping gives null stays null and is never
            // written back.
            PumpCleaningRequiredQuestionViewModel = MapQuestion(_contentService.TitleContentQuestion,
                () => _coordinator.IsPumpCleaningRequired, value => _coordinator.IsPumpCleaningRequired = value);
            RunBackwardsQuestionViewModel = MapQuestion(_contentService.RunBackwardsContentQuestion,
                () => _coordinator.IsPumpAbleToRunBackwards, value => _coordinator.IsPumpAbleToRunBackwards = value);
            TimeIntervalQuestionViewModel = MapQuestion(_contentService.TimeIntervalContentQuestion,
                () => _coordinator.IsTimeIntervalCleaningRequired, value => _coordinator.IsTimeIntervalCleaningRequired = value);
        }

        /// <summary>
        /// Each flag is read from the coordinator on every access and re-raised through
        /// CoordinatorOnPropertyChanged when the coordinator's matching value changes.
        /// </summary>
        public bool PumpCleaningSetupVisible => _coordinator.PumpCleaningSetupApplicable;
        public bool PumpAbleToRunBackwardsVisible => _coordinator.PumpAbleToRunBackwardsApplicable;
        public bool TimeIntervalCleaningSetupVisible => _coordinator.TimeIntervalCleaningSetupApplicable;

        public IMultipleChoiceQuestionViewModel PumpCleaningRequiredQuestionViewModel { get; }
        public IMultipleChoiceQuestionViewModel RunBackwardsQuestionViewModel { get; }
        public IMultipleChoiceQuestionViewModel TimeIntervalQuestionViewModel { get; }

        /// <summary>
        /// Mapped directly because it is IO content; it is re-raised when the manual clean input
        /// content models change.
        /// </summary>
        public IIoParameterContentViewModel ManualCleanInputContentViewModel => _mapper.Map<IIoParameterContentViewModel>(_contentService.ManualCleanInputContent);
        /// <summary>
        /// These content properties map again on each read, so a re-raised name yields a view model
        /// built from the service's current model.
        /// </summary>
        public IParameterContentViewModel TimeIntervalCleaningContentViewModel => GetParameterContentViewModel(() => _contentService.TimeIntervalCleaningContent);
        public IParameterContentViewModel PumpCleaningProfileContentViewModel => GetParameterContentViewModel(() => _contentService.PumpCleaningProfileContent);
        public IImageContentViewModel PumpCleaningProfileImageContentViewModel => _mapper.Map<IImageContentViewModel>(_contentService.PumpCleaningProfileImageContent);
        public IParameterContentViewModel MonitoringTitleContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringTitleContent);
        public IParameterContentViewModel MonitoringNotRequiredContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringNotRequiredContent);
        public IParameterContentViewModel PumpCleaningMonitoringContentViewModel => GetParameterContentViewModel(() => _contentService.PumpCleaningMonitoringContent);

        /// <summary>
        /// A new list on every read; every monitored bit is always shown.
        /// </summary>
        public StatusList PumpCleaningBoolIndicationStatusList
        {
            get
            {
                // Keyed by parameter name, so Dictionary.Add throws if two monitored parameters
                // share a name. Each condition is the constant true.
                var statusListNodes = new Dictionary<string, Func<bool>>();
                foreach (var parameterModel in _contentService.PumpCleaningMonitoringBitsContent.Parameters)
                {
                    statusListNodes.Add(parameterModel.Name, () => true);
                }
                // The indicators are coloured with a green brush over the connected device.
                return new StatusList(_connectDevice, statusListNodes, new SolidColorBrush(Colors.Green));
            }
        }

        /// <summary>
        /// Translates coordinator property names into this page's names and ignores all others. For
        /// example, a change to PumpCleaningMonitoringBitsContentModels makes the view re-read
        /// PumpCleaningBoolIndicationStatusList, which builds a new list from the service's current
        /// bits. The interval, profile, image and title contents are never re-raised here.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPumpCleaningCoordinator.PumpCleaningSetupApplicable):
                    RaisePropertyChanged(nameof(PumpCleaningSetupVisible));
                    break;
                case nameof(IPumpCleaningCoordinator.PumpAbleToRunBackwardsApplicable):
                    RaisePropertyChanged(nameof(PumpAbleToRunBackwardsVisible));
                    break;
                case nameof(IPumpCleaningCoordinator.TimeIntervalCleaningSetupApplicable):
                    RaisePropertyChanged(nameof(TimeIntervalCleaningSetupVisible));
                    break;
                case nameof(IPumpCleaningCoordinator.PumpCleaningMonitoringContentModels):
                    RaisePropertyChanged(nameof(PumpCleaningMonitoringContentViewModel));
                    break;
                case nameof(IPumpCleaningCoordinator.PumpCleaningMonitoringBitsContentModels):
                    RaisePropertyChanged(nameof(PumpCleaningBoolIndicationStatusList));
                    break;
                case nameof(IPumpCleaningCoordinator.ManualCleanInputContentModels):
                    RaisePropertyChanged(nameof(ManualCleanInputContentViewModel));
                    break;
            }
        }

        /// <summary>
        /// Seeds the question from the coordinator before subscribing, so the starting value is not
        /// written back; the user's answer is then passed to the coordinator.
        /// </summary>
        private IMultipleChoiceQuestionViewModel MapQuestion(IMultipleChoiceQuestionModel question, Func<long> read, Action<long> write)
        {
            // Mapping may give null; the method then returns null, with no value read and no
            // handler attached.
            var viewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(question);
            if (viewModel != null)
            {
                viewModel.SelectedValue = read();
                // Any later change of SelectedValue, made by the user or otherwise, is passed to
                // write, and other property names are ignored. The handler captures viewModel and
                // is never removed.
                viewModel.PropertyChanged += (s, e) =>
                {
                    if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
                    {
                        write(viewModel.SelectedValue);
                    }
                };
            }
            return viewModel;
        }

        /// <summary>
        /// func is invoked at each read, so the service's model is fetched then.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
            => _mapper.Map<IParameterContentViewModel>(func.Invoke());
    }
}
