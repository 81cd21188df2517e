using FenveZa.Mechanical;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Writing an entry's values to a parameter source, for callers that hold the entry as an
    /// <see cref="IMechanicalDevice"/> (motor setup); other kinds of entry write nothing.
    /// </summary>
    public static class MechanicalDeviceSourceExtensions
    {
        public static bool ApplyToSource(this IMechanicalDevice device, IDeviceParameterAccessor source)
        {
            return device is MechanicalDevice mechanicalDevice && mechanicalDevice.ApplyToSource(source);
        }
    }
}
