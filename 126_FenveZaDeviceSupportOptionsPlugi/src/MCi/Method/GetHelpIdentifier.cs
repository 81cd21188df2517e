/*
 * Maps two classifiers to fixed help names and falls back to the classifier's product name for any
 * other.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.MCi.Method
{
    [DeviceMethodMetadataAttributes("GetHelpIdentifier", 300, 65846, 65851)]
    public class GetHelpIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            if (device.Classifier.Is(65846))
            {
                return("MCi210");
            }
            if (device.Classifier.Is(65851))
            {
                return("MCi205 V2");
            }
            // Used when neither classifier above matches; the product name is returned unchanged.
            return(device.Classifier.Product.Name);
        }
    }
}
