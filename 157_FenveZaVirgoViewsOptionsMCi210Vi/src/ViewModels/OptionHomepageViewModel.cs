/*
 * Registers two dashboard homepage view models for different supported-device values. Only
 * OptionHomepageViewModel assigns an option-status view model.
 */
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;

namespace FenveZa.Virgo.Views.Options.MCi210Views.ViewModels
{
    [ExportDashboardDeviceView("QDT,Project", (FenveZa.Devices.DeviceType)1)]
    [SupportedDevice(300, 310)]
    public class OptionHomepageViewModel : OptionHomepageViewModelBase
    {
        public OptionHomepageViewModel()
        {
            // Gives this variant a status section backed by OptionStatusViewModel.
            OptionStatus = new OptionStatusViewModel();
        }
    }

    [ExportDashboardDeviceView("QDT,Project", (FenveZa.Devices.DeviceType)1)]
    [SupportedDevice(300, 311)]
    public class Mci200OptionHomepageViewModel : OptionHomepageViewModelBase
    {
        public Mci200OptionHomepageViewModel()
        {
        }
    }
}
