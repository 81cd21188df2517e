/*
 * Maps two classifiers to fixed diagnostics names and falls back to the classifier's product name
 * for any other.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.MCi.Method
{
    [DeviceMethodMetadataAttributes("GetDiagnosticsIdentifier", 300, 65846, 65851)]
    public class GetDiagnosticsIdentifier : IDeviceMethodExtension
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

            // Reached when neither classifier above matches, so the product name is used as given.
            return(device.Classifier.Product.Name);
        }

    }
}
