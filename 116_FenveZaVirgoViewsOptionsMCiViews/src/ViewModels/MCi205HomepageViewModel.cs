/*
 * Declares the homepage view model registered for option device 312.
 */
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;

namespace FenveZa.Virgo.Views.Options.MCiViews.ViewModels
{
    [ExportDashboardDeviceView("QDT,Project", DeviceType.ProjectDevice)]
    [SupportedDevice(DeviceGroup.Option, 312)]
    public class MCi205HomepageViewModel : OptionHomepageViewModelBase
    {
        public MCi205HomepageViewModel()
        {
            // Each instance builds its own option status view model on construction, so no status
            // view model is shared between pages.
            OptionStatus = new OptionStatusViewModel();
        }
    }
}
