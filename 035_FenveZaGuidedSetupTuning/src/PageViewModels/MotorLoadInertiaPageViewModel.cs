/*
 * View model for the motor and load inertia page, adding nothing beyond the base class it hands
 * the aggregate service to.
 */
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.Tuning.PageViewModels
{
    public class MotorLoadInertiaPageViewModel : PageViewModelBase
    {
        public MotorLoadInertiaPageViewModel(IPageViewModelAggregateService aggregateService) : base(aggregateService)
        {
        }
    }
}
