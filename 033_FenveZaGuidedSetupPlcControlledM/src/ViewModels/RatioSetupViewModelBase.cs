/*
 * Abstract page base for ratio setup pages: it passes the aggregate service to PageViewModelBase
 * and exposes a diagram image that only derived classes can set.
 */
using System.Windows.Media.Imaging;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels
{
    public abstract class RatioSetupViewModelBase : PageViewModelBase
    {
        protected RatioSetupViewModelBase(IPageViewModelAggregateService aggregateService): base(aggregateService)
        {
        }

        public BitmapImage ImageDiagram { get; protected set; }
    }
}
