/*
 * Opens views for a device through the launch command of the device's IViewLaunchCommandProvider
 * child. If the lookup yields no provider or no command, LaunchView does nothing. The second
 * overload executes the command with a ViewInfoContext holding the view info, the device and the
 * arguments, instead of the bare view info.
 */
#region Using Directives

using FenveZa.Services.UI.Views;
using System.Collections.Generic;

using System.Windows.Input;

#endregion

namespace FenveZa.Devices
{
    public static class DeviceUiExtensions
    {
        public static IViewManager _viewManager;
        public static ICommand GetViewLaunchCommand(this IDevice device)
        {
            var viewLaunchCommandProvider = device.TryGetChild<IViewLaunchCommandProvider>();

            return viewLaunchCommandProvider?.LaunchCommand;
        }

        public static void LaunchView(this IDevice device, IViewInfo viewinfo)
        {
            device.GetViewLaunchCommand()?.Execute(viewinfo);
        }

        public static void LaunchView(this IDevice device, IViewInfo viewinfo, IDictionary<string, object> arguments)
        {
            device.GetViewLaunchCommand()?.Execute(new ViewInfoContext(viewinfo, device, arguments));
        }
    }
}
