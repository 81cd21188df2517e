/*
 * Gives the cascade wizard page its content view models, its leader visibility and its disabled
 * message, all read through from the coordinator and the content service. Each content property
 * maps the service's current model to a view model with AutoMapper on every read. The page listens
 * to the coordinator and re-raises change notices for the three properties whose source changed,
 * so the view reads them again.
 */
using System;
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    /// <summary>
    /// Wizard page for cascade pumping: the wiring diagram, the leader's and the assist pumps' IO,
    /// the assist pumps' wake and sleep, and monitoring. Leader items show only on a cascade leader;
    /// otherwise the coordinator's message says why.
    /// </summary>
    public sealed class CascadePageViewModel : PageViewModelBase
    {
        private readonly ICascadeCoordinator _coordinator;
        private readonly ICascadeContentService _contentService;
        private readonly IMapper _mapper;

        public CascadePageViewModel(IPageViewModelAggregateService aggregateService,
            ICascadeCoordinator coordinator, ICascadeContentService contentService, IMapper mapper) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;

            // Removing before adding leaves exactly one handler of this page on the coordinator.
            _coordinator.PropertyChanged -= CoordinatorOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Read from the coordinator each time and kept current in the view by the forwarding in
        /// CoordinatorOnPropertyChanged.
        /// </summary>
        public bool LeaderItemsVisible => _coordinator.LeaderItemsApplicable;

        public string CascadeDisabledErrorMessage => _coordinator.CascadeDisabledErrorMessage;

        /// <summary>
        /// No content property is cached: every read maps again, so the view gets a new view model
        /// built from the service's model at that moment.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);
        /// <summary>
        /// The image content is mapped directly, since the helpers below cover only parameter and
        /// IO content.
        /// </summary>
        public IImageContentViewModel CascadeWiringImageContentViewModel => _mapper.Map<IImageContentViewModel>(_contentService.CascadeWiringImageContent);
        public IIoParameterContentViewModel CascadeLeaderControlIOContentViewModel => GetIoParameterContentViewModel(() => _contentService.CascadeLeaderControlIOContent);
        public IIoParameterContentViewModel CascadeAssistControlIOContentViewModel => GetIoParameterContentViewModel(() => _contentService.CascadeAssistControlIOContent);
        public IParameterContentViewModel CascadeAssistWakeAndSleepContentViewModel => GetParameterContentViewModel(() => _contentService.CascadeAssistWakeAndSleepContent);
        public IParameterContentViewModel MonitoringTitleContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringTitleContent);
        public IParameterContentViewModel MonitoringNotRequiredContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringNotRequiredContent);
        public IParameterContentViewModel CascadeMonitoringContentViewModel => GetParameterContentViewModel(() => _contentService.CascadeMonitoringContent);

        /// <summary>
        /// Translates coordinator property names into this page's names and ignores all others. For
        /// example, a change to CascadeMonitoringContentModels makes the view re-read
        /// CascadeMonitoringContentViewModel, which maps the service's monitoring content afresh.
        /// The title, wiring image, IO, wake-and-sleep and other monitoring contents are never
        /// re-raised here.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ICascadeCoordinator.LeaderItemsApplicable):
                    RaisePropertyChanged(nameof(LeaderItemsVisible));
                    break;
                case nameof(ICascadeCoordinator.CascadeDisabledErrorMessage):
                    RaisePropertyChanged(nameof(CascadeDisabledErrorMessage));
                    break;
                case nameof(ICascadeCoordinator.CascadeMonitoringContentModels):
                    RaisePropertyChanged(nameof(CascadeMonitoringContentViewModel));
                    break;
            }
        }

        /// <summary>
        /// func is invoked at each read, so the service's model is fetched then and not when the
        /// property is first bound.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
            => _mapper.Map<IParameterContentViewModel>(func.Invoke());

        private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
            => _mapper.Map<IIoParameterContentViewModel>(func.Invoke());
    }
}
