/*
 * Backs the summary page. The title view model is mapped from the apply-setup content service on
 * every read, and the step list is read straight from the apply-setup coordinator. The constructor
 * subscribes to the coordinator's PropertyChanged. Only a FlowItems change is raised again on this
 * view model, and the view then reads the collection again through the getter.
 */
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
    public sealed class SummaryPageViewModel : PageViewModelBase
    {
        private readonly IApplySetupContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IApplySetupCoordinator _coordinator;

        public SummaryPageViewModel(IPageViewModelAggregateService aggregateService,
            IApplySetupContentService contentService, IMapper mapper,
            IApplySetupCoordinator coordinator)
            : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _coordinator = coordinator;
            // The handler calls RaisePropertyChanged from the base class, so the subscription is
            // made only after the base constructor and the field assignments have run.
            coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                IParameterContentModel contentModel = _contentService.TitleContent;
                // Maps a new view model from the current content on every read, so two reads
                // return two separate instances.
                return _mapper.Map<IParameterContentViewModel>(contentModel);
            }
        }

        /// <summary>
        /// Reads the coordinator each time, so the view gets the current collection once notified.
        /// </summary>
        public FlowCollection FlowItems
        {
            get { return _coordinator.FlowItems; }
        }

        /// <summary>
        /// Forwards the coordinator's FlowItems change so the summary rebinds when the coordinator
        /// replaces its step collection.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Exact name match only: an empty or null PropertyName, which means "all properties
            // changed", is not passed on as a FlowItems change.
            if (Equals(e.PropertyName, nameof(IApplySetupCoordinator.FlowItems)))
            {
                RaisePropertyChanged(nameof(FlowItems));
            }
        }
    }
}
