using FenveZa.Devices;
using System;
using System.Collections.Generic;
using System.IO;

namespace FenveZa.DeviceSupport.Resources
{
    /// <summary>
    /// Extension methods for IDevice that give access to device resource files. 
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Finds all device resource files matching a pattern for a particular device
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="searchPattern">The search pattern, relative to the device.</param>
        /// <returns>The matching resource paths; <c>null</c> if there is no device.</returns>
        public static IEnumerable<string> FindResources(this IDevice device, string searchPattern)
        {
            // A null device yields null rather than an empty sequence, so callers must check for
            // null.
            return device != null ? DeviceSupportProvider.ResourceProvider.FindResources(device, searchPattern) : null;
        }

        /// <summary>
        /// Gets a device resource file asset stream.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="resource">The path of the resource ("file.ext", "MyDirectory/file.ext", "C:/MyDirectory/file.ext", etc.), relative to the device.</param>
        /// <returns>
        /// The asset stream (if found); otherwise, <c>null</c>.
        /// </returns>
        public static Stream GetResource(this IDevice device, string resource)
        {
            // A null device yields null without touching the resource provider.
            return device != null ? DeviceSupportProvider.ResourceProvider.GetResource(device, resource) : null;
        }

        /// <summary>
        /// Gets a device resource file asset stream.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="resourceUri">The path URI of the resource ("file.ext", "MyDirectory/file.ext", "C:/MyDirectory/file.ext", etc.), relative to the device.</param>
        /// <returns>
        /// The asset stream (if found); otherwise, <c>null</c>.
        /// </returns>
        public static Stream GetResource(this IDevice device, Uri resourceUri)
        {
            // A null device yields null; the URI is only standardised when a device is given.
            return device != null ? DeviceSupportProvider.ResourceProvider.GetResource(device, resourceUri) : null;
        }
    }
}
