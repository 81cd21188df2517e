/*
 * Declares the homepage view model registered for option device 311; its constructor adds nothing
 * to the base and assigns no OptionStatus.
 */
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;

namespace FenveZa.Virgo.Views.Options.MCiViews.ViewModels
{
    [ExportDashboardDeviceView("QDT,Project", DeviceType.ProjectDevice)]
    [SupportedDevice(DeviceGroup.Option, 311)]
    public class MCi200HomepageViewModel : OptionHomepageViewModelBase
    {
        public MCi200HomepageViewModel()
        {
        }

    }
}
