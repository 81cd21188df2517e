namespace FenveZa.Virgo.Views.Options.UF722VaranViews.ViewModels
{
    using System.ComponentModel.Composition;

    using FenveZa.Services.UI.Views;
    using FenveZa.Common;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
    using FenveZa.Devices;

    /// <summary>
    /// Class representing the UF722 Option's homepage view model.
    /// </summary>
    [ExportDashboardDeviceView("QDT,Project", DeviceType.Option)]
    [SupportedDevice(400, new int[] { 438 })]
    public class OptionHomepageViewModel : OptionHomepageViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the OptionHomepageViewModel class.
        /// </summary>
        public OptionHomepageViewModel()
        {
        }
    }
}
