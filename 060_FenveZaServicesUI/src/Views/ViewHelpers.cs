using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Core;
using FenveZa.Devices;

namespace FenveZa.Services.UI.Views
{
    /// <summary>
    /// Checks shared by the homepages and ribbon buttons that list a device's views.
    /// </summary>
    public static class ViewHelpers
    {
        /// <summary>
        /// False for a view that is not a device view (null); otherwise the view info decides.
        /// </summary>
        public static bool IsValidViewForDevice(this IDeviceViewInfo viewInfo, IDevice device)
        {
            return viewInfo != null && viewInfo.IsViewApplicableForDevice(device);
        }

        /// <summary>
        /// A ribbon button (the shell's IRibbonButtonControl export) showing the view's text, image and tooltip
        /// (a ViewToolTip, which the homepages tie to the button when it loads); the view context is its command
        /// parameter, and callers give it the device's view launch command.
        /// </summary>
        public static IRibbonButtonControl CreateViewButton(ViewInfoContext context)
        {
            var button = IoC.GetInstance<IRibbonButtonControl>();
            button.Label = context.ViewInfo.Text;
            button.ToolTip = new ViewToolTip { Content = context.ViewInfo.ToolTip };
            button.ImageUri = context.ViewInfo.ImageUri;
            button.CommandParameter = context;
            return button;
        }

        public static IRibbonButtonControl CreateViewButton(IViewInfo viewInfo)
        {
            return CreateViewButton(new ViewInfoContext(viewInfo, null));
        }
    }
}
