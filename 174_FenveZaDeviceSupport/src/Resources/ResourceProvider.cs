using System;
using System.Collections.Generic;
using FenveZa.Devices;
using System.IO;

namespace FenveZa.DeviceSupport.Resources
{
    /// <summary>
    /// Provides access to device resource files
    /// </summary>
    public class ResourceProvider
    {
        /// <summary>
        /// Builds the device's resource root with a trailing slash: a plugin's
        /// GetResourceIdentifier result when one matches the device, otherwise the product name.
        /// Returns null for a null device.
        /// </summary>
        private string GetIdentifier(IDevice device)
        {
            if (device != null)
            {
                string startPath = "";

                if (DeviceSupportProvider.PluginProvider.MethodExists("GetResourceIdentifier", device))
                {
                    object id = DeviceSupportProvider.PluginProvider.Method("GetResourceIdentifier", device);
                    // The plugin result is cast directly, so it must be a string; a plugin
                    // returning a non-string value throws here.
                    startPath = (string)id + "/";
                }
                else
                {
                    startPath = device.Classifier.Product.Name + "/";
                }

                return startPath;
            }
            else
            {
                return null;
            }
        }

        private string GetPath(IDevice device, string filename)
        {
            if (device != null)
            {
                string startPath = GetIdentifier(device);

                // A blank root means no path, so lookups for such a device find nothing.
                return !string.IsNullOrWhiteSpace(startPath)
                    ? DeviceSupportProvider.StandardisePathCombine(startPath, filename)
                    : null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns matching resource paths with the device root prefix removed, so results are
        /// relative to the device like the inputs of GetResource.
        /// </summary>
        public IEnumerable<string> FindResources(IDevice device, string searchPattern)
        {
            // With a null path the pattern is used unrooted, since concatenating null adds
            // nothing.
            List<string> resources = DeviceSupportProvider.FindResources(GetPath(device, "") + searchPattern);

            // Lowercased because the prefix test below is case-sensitive; this throws when device
            // is null because the identifier is then null.
            var identifierPath = GetIdentifier(device).ToLower();

            List<string> zippedresources = new List<string>();
            foreach (var r in resources)
            {
                // Paths outside the device root are kept whole. Example: root "abc/" and result
                // "abc/x.yml" gives "x.yml".
                if(r.StartsWith(identifierPath))
                {
                    zippedresources.Add(r.Substring(identifierPath.Length));
                }
                else
                {
                    zippedresources.Add(r);
                }
            }

            return zippedresources;
        }

        /// <summary>
        /// Gets a device resource file asset stream.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="resource">The path of the resource ("file.ext", "MyDirectory/file.ext", "C:/MyDirectory/file.ext", etc.), relative to the device.</param>
        /// <returns>The asset stream (if found); otherwise, <c>null</c>.</returns>
        public Stream GetResource(IDevice device, string resource)
        {
            // The path is rooted under the device identifier before lookup; a null device gives a
            // null path.
            resource = GetPath(device, resource);

            return DeviceSupportProvider.ResourceExists(resource) ? DeviceSupportProvider.OpenResource(resource) : null;
        }

        /// <summary>
        /// Gets a device resource file asset stream.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="resourceUri">The path URI of the resource ("file.ext", "MyDirectory/file.ext", "C:/MyDirectory/file.ext", etc.), relative to the device.</param>
        /// <returns>
        /// The asset stream (if found); otherwise, <c>null</c>.
        /// </returns>
        public Stream GetResource(IDevice device, Uri resourceUri)
        {
            // The URI is turned into a standard path string, then handled like a plain path.
            string resource = DeviceSupportProvider.StandardisePathFromUri(resourceUri);

            return GetResource(device, resource);
        }

        /// <summary>
        /// Checks for the presence of a device resource file asset.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="resource">The path of the resource ("file.ext", "MyDirectory/file.ext", "C:/MyDirectory/file.ext", etc.), relative to the device.</param>
        /// <returns>
        ///   <c>true</c> if a resource at the location is found; otherwise, <c>false</c>.
        /// </returns>
        public bool ResourceExists(IDevice device, string resource)
        {
            // Rooted the same way as GetResource so that existence checks and opens agree.
            resource = GetPath(device, resource);

            return DeviceSupportProvider.ResourceExists(resource);
        }

        /// <summary>
        /// Checks for the presence of a device resource file asset.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="resourceUri">The path URI of the resource ("file.ext", "MyDirectory/file.ext", "C:/MyDirectory/file.ext", etc.), relative to the device.</param>
        /// <returns>
        ///   <c>true</c> if a resource at the location is found; otherwise, <c>false</c>.
        /// </returns>
        public bool ResourceExists(IDevice device, Uri resourceUri)
        {
            string resource = DeviceSupportProvider.StandardisePathFromUri(resourceUri);
            return ResourceExists(device, resource);
        }
    }
}
