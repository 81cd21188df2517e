using FenveZa.Devices;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Services.UI.Views;

namespace FenveZa.Virgo.Views.Options.UF707CanopenViews.ViewModels
{
   /// <summary>
   /// UF707CANopen ViewModel implementation.
   /// </summary>
   /// <seealso cref="FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels.OptionHomepageViewModelBase" />
   [ExportDashboardDeviceView("QDT,Project", DeviceType.Option)]
   [SupportedDevice(400, 448)]
   public class OptionHomepageViewModel : OptionHomepageViewModelBase
   {
   } // End of class OptionHomepageViewModel.
}
