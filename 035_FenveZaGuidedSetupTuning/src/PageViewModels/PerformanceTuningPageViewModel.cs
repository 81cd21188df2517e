/*
 * View model for the performance tuning page, with no behaviour of its own beyond constructing the
 * shared base class.
 */
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Tuning.PageViewModels
{
    public class PerformanceTuningPageViewModel : PageViewModelBase
    {
        public PerformanceTuningPageViewModel(IPageViewModelAggregateService aggregateService) : base(aggregateService)
        {
        }
    }
}
