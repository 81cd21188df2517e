/*
 * Lets any device ask the shared image provider for an image, giving null for a null device.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Images
{
    public static class ExtensionMethods
    {
        public static System.IO.Stream GetImage(this IDevice device, DeviceImageType imageType) => device != null ? DeviceSupportProvider.ImageProvider.GetImage(device, imageType) : null;
    }
}
