using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.Infra;
using RENLEZA.Aoi.Infra.Events;
using RENLEZA.Aoi.ModelHandling;
using RENLEZA.Aoi.Models.Infra;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels.Infra.AoiSpecific;
using FenveZa.Common.Utils.General;
using FenveZa.Common.WPFCustomControls.ParameterValueDescription;
using FenveZa.Common.WPFUserControls.Parameters;
using FenveZa.Common.WPFUserControls.Parameters.DisplayControls;
using FenveZa.Dprt.Model.Attributes;
using FenveZa.Dprt.Model.Commands.Axis;
using FenveZa.Dprt.Model.Commands.SerialNumber;
using FenveZa.Dprt.Model.Groups;

namespace RENLEZA.Aoi.ViewModels
{
    /// <summary>
    /// Base for ratio setup pages that show a diagram image. Derived classes set ImageDiagram.
    /// </summary>
    public abstract class RatioSetupViewModelBase : PageViewModelBase
    {
        protected RatioSetupViewModelBase(IPageViewModelAggregateService aggregateService)
            : base(aggregateService)
        {
        }
        public BitmapImage ImageDiagram { get; protected set; }
    }
}
