using System.Collections.Generic;
using System.Linq;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// The item access of <see cref="MechanicalDevice"/> on any <see cref="IMechanicalDevice"/> (the
    /// converters and comparisons work on the interface); other kinds of entry have no items and
    /// cannot be edited.
    /// </summary>
    public static class MechanicalDeviceExtensions
    {
        extension(IMechanicalDevice device)
        {
            internal IEnumerable<IMechanicalDeviceItem> Items => (device as MechanicalDevice)?.Items ?? Enumerable.Empty<IMechanicalDeviceItem>();

            public bool TryFindEntryItemByName<TItem>(string name, out TItem value) where TItem : IMechanicalDeviceItem
            {
                if (device is MechanicalDevice mechanicalDevice)
                {
                    return mechanicalDevice.TryFindEntryItemByName(name, out value);
                }

                value = default;
                return false;
            }

            internal bool AddParameterItem(string name, string parameterName, decimal? value)
            {
                return device is MechanicalDevice mechanicalDevice && mechanicalDevice.AddParameterItem(name, parameterName, value);
            }

            internal bool AddParameterItem(string name, string parameterName, string value)
            {
                return device is MechanicalDevice mechanicalDevice && mechanicalDevice.AddParameterItem(name, parameterName, value);
            }
        }
    }
}
