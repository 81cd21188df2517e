using System.Collections.Generic;
using FenveZa.Mechanical;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// The item lookup and editing of <see cref="MechanicalDevice"/> on any <see cref="IMechanicalDevice"/> (the
    /// converters and comparisons work on the interface); other kinds of entry cannot be edited.
    /// </summary>
    public static class MechanicalDeviceExtensions
    {
        extension(IMechanicalDevice device)
        {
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
