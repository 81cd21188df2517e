/*
 * Abstract base for ratio-setup pages that hands the aggregate service to PageViewModelBase and
 * adds a diagram image. Only derived classes can set the image, and setting it raises no change
 * notification.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.AggregateService;
using FenveZa.Common.Utils.General;
using FenveZa.Common.WPFUserControls.Parameters;

namespace RENLEZA.Aoi.ViewModels
{
    public abstract class RatioSetupViewModelBase : PageViewModelBase
    {
        protected RatioSetupViewModelBase(IPageViewModelAggregateService aggregateService)
            : base(aggregateService)
        {
        }
        public BitmapImage ImageDiagram { get; protected set; }
    }
}
