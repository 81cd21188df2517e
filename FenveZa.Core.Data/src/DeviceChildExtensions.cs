using System;
using FenveZa.Core.Data;

namespace FenveZa.Devices
{
    /// <summary>
    /// Child lookups on a device: devices are project tree items (<see cref="CTItem"/>), and features hang
    /// their data on a device as child items.
    /// </summary>
    public static class DeviceChildExtensions
    {
        /// <summary>
        /// The device's first child that is a <typeparamref name="T"/>, or null (also when the device is no tree item).
        /// </summary>
        public static T TryGetChild<T>(this IDevice device) where T : class
        {
            return (device as CTItem)?.GetChild<T>();
        }

        /// <summary>
        /// The device's child with the given id when it is a <typeparamref name="T"/>, or null.
        /// </summary>
        public static T TryGetChild<T>(this IDevice device, Guid id) where T : class
        {
            return (device as CTItem)?.GetChild<T>(id);
        }
    }
}
