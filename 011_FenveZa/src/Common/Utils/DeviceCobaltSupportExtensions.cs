using FenveZa.Devices;
using FenveZa.Properties;

namespace FenveZa.Common.Utils
{
    /// <summary>
    /// Cobalt encoder support of a device, as its device data declares it in the constant properties
    /// "PartialCobaltSupport" and "FullCobaltSupport"; a device without the property has no such support.
    /// </summary>
    public static class DeviceCobaltSupportExtensions
    {
        public static bool IsPartialCobaltSupport(this IDevice device) => HasSupport(device, "PartialCobaltSupport");

        public static bool IsFullCobaltSupport(this IDevice device) => HasSupport(device, "FullCobaltSupport");

        private static bool HasSupport(IDevice device, string name)
        {
            var property = device?.Property(name) as IConstantValueProperty;
            return property != null && property.Value != 0;
        }
    }
}
