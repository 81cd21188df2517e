using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.Print;
using FenveZa.Virgo.Common.DriveControls.ViewModels;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.ContextTab
{
    internal partial class ContextTabBuilder
    {
        /// <summary>
        /// The rows the listing shows (filtered, in their shown order), one print item each, with nothing to
        /// compare against.
        /// </summary>
        private ObservableCollection<ParameterPrintingItem> BuildReportData(IDevice device)
        {
            var rows = ViewModel?.AllParametersView?.Cast<object>().OfType<DynamicParameterViewModel>()
                ?? Enumerable.Empty<DynamicParameterViewModel>();
            return new ObservableCollection<ParameterPrintingItem>(
                rows.Select(row => new ParameterPrintingItem(device.DisplayName, row.Parameter, null)));
        }
    }
}
