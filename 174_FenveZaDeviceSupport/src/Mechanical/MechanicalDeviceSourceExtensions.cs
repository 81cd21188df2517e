using System.Linq;
using FenveZa.DeviceSupport.Mechanical.Parameters.Mappings;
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

        /// <summary>
        /// Whether the source's parameters hold the entry's values (at each parameter's precision); an entry with no
        /// parameters on the source does not match.
        /// </summary>
        public static bool EntryMatches(this IMechanicalDevice device, IDeviceParameterAccessor source)
        {
            var converter = new ParameterMappingConverterBase();
            var parameters = device?.GetEntryParameters(source).ToList();
            return parameters?.Any() == true
                && parameters.All(p => ParameterMappingConverterBase.CoerceDatabaseValue(p, converter.GetEntryParameterValue(device, p)) == p.Value);
        }
    }
}
