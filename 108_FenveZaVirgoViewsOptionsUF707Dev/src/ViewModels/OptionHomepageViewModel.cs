using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;

namespace FenveZa.Virgo.Views.Options.UF707DeviceNetViews.ViewModels
{
    /// <summary>
    /// This view model is used to simply export proper metadata to downstream MEF consumers.
    /// </summary>
    [ExportDashboardDeviceView("QDT,Project", DeviceType.UnifiedDrive)]
    [SupportedDevice(ModelIdentity.UF707EI01, ModelIdentity.OM707DIN)]
    public class OptionHomepageViewModel : OptionHomepageViewModelBase
    {
        /// <summary>
        /// MEF builds this export through a public parameterless constructor; behaviour comes from
        /// the base class, metadata from the attributes.
        /// </summary>
        public OptionHomepageViewModel()
        {
            
        }
    }
}
