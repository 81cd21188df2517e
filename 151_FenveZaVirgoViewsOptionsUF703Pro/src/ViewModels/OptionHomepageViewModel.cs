/*
 * Marks a servo dashboard view model for MEF export through attributes, adding no members to
 * OptionHomepageViewModelBase.
 */
using System.ComponentModel.Composition;
using FenveZa.Virgo.Views.Options.OptionViewCommon.ViewModels;
using FenveZa.Services.UI.Views;
using FenveZa.Devices;

namespace FenveZa.Virgo.Views.Options.UF703ProfibusViews.ViewModels
{
    [SupportedDevice(400, 443)]
    [ExportDashboardDeviceView("QDT,Project", DeviceType.SERVO)]
    public class OptionHomepageViewModel : OptionHomepageViewModelBase
    {
    }
}
