/*
 * View model for the Autotune page; it adds nothing to the shared base and only passes the
 * aggregate service through.
 */
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Tuning.PageViewModels
{
    public class AutotunePageViewModel : PageViewModelBase
    {
        public AutotunePageViewModel(IPageViewModelAggregateService aggregateService) : base(aggregateService)
        {
        }
    }
}
