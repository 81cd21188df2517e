/*
 * Finds and opens device images through DeviceSupportProvider, either from a device and image type
 * or from a URI, and returns null when the image does not exist.
 */
using System;
using System.IO;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Images
{
    public class ImageProvider
    {
        /// <summary>
        /// Internal, so instances are created only inside this assembly.
        /// </summary>
        internal ImageProvider()
        {
        }

        public Stream GetImage(IDevice device, DeviceImageType imageType)
        {
            if (device == null)
            {
                return null;
            }

            // A plugin's GetImageIdentifier takes precedence over the product name;
            // device.Classifier is read only when no plugin method exists.
            string identifier;
            if (DeviceSupportProvider.PluginProvider.MethodExists("GetImageIdentifier", device))
            {
                identifier = (string)DeviceSupportProvider.PluginProvider.Method("GetImageIdentifier", device);
            }
            else
            {
                identifier = device.Classifier.Product.Name;
            }

            // The image type's enum name is combined with the identifier to give the path.
            var path = DeviceSupportProvider.StandardisePathCombine(imageType.ToString(), identifier);
            if (DeviceSupportProvider.ImageExists(path))
            {
                return DeviceSupportProvider.OpenImage(path);
            }
            return null;
        }

        public Stream GetImage(Uri imageUri)
        {
            var path = DeviceSupportProvider.StandardisePathFromUri(imageUri);
            if (DeviceSupportProvider.ImageExists(path))
            {
                return DeviceSupportProvider.OpenImage(path);
            }
            return null;
        }

        public bool ImageExists(Uri imageUri)
        {
            return DeviceSupportProvider.ImageExists(DeviceSupportProvider.StandardisePathFromUri(imageUri));
        }
    }
}
