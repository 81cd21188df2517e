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
    }
}
