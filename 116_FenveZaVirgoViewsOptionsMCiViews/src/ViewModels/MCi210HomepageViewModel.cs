/*
 * Declares the homepage view model registered for option device 310.
 */
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;

namespace FenveZa.Virgo.Views.Options.MCiViews.ViewModels
{
    [ExportDashboardDeviceView("QDT,Project", DeviceType.ProjectDevice)]
    [SupportedDevice(DeviceGroup.Option, 310)]
    public class MCi210HomepageViewModel : OptionHomepageViewModelBase
    {
        public MCi210HomepageViewModel()
        {
            // Each instance builds its own option status view model on construction, so no status
            // view model is shared between pages.
            OptionStatus = new OptionStatusViewModel();
        }
    }
}
